/*
 * Draws a two-pixel red outline with a transparent fill over an element to mark the item being
 * dragged. Its single Border child lives in a VisualCollection, which is exposed through
 * VisualChildrenCount and GetVisualChild. The Border is measured against the given constraint and
 * arranged into the adorner's final rectangle, with its Width and Height fixed to the element's
 * RenderSize at construction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace GreatPlayer.Views.Behaviors;

public class DragDropAdorner : Adorner
{
    private readonly VisualCollection _visuals;
    private readonly Border _border;

    public DragDropAdorner(UIElement adornedElement) : base(adornedElement)
    {
        _visuals = new VisualCollection(this);
        _border = new Border
        {
            Background = Brushes.Transparent,
            BorderBrush = Brushes.Red,
            BorderThickness = new Thickness(2),
            Width = adornedElement.RenderSize.Width,
            Height = adornedElement.RenderSize.Height
        };
        _visuals.Add(_border);
    }

    protected override int VisualChildrenCount
    {
        get { return _visuals.Count; }
    }

    protected override Visual GetVisualChild(int index)
    {
        return _visuals[index];
    }

    protected override Size MeasureOverride(Size constraint)
    {
        _border.Measure(constraint);
        return _border.DesiredSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        _border.Arrange(new Rect(finalSize));
        return finalSize;
    }
}
