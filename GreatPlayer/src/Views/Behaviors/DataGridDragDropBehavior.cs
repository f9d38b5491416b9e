/*
 * Lets the user reorder the rows of a DataGrid whose ItemsSource is an IList by dragging a row's
 * cell onto another row. Mouse-down stores the pressed row's index in the application property
 * "DG選択位置" and a screen-space start point. A move beyond the system drag distance highlights the
 * cell with a DragDropAdorner and runs a blocking DoDragDrop that carries the row item under a
 * private format. Drop moves that item to the target row's index and, for 一行の要素 rows, hands off to
 * PageMain. Every event handler returns at once while the "OnDropエスケープ" property is true.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;
using System.Runtime.CompilerServices;

namespace GreatPlayer.Views.Behaviors;

public class DataGridDragDropBehavior : Behavior<DataGrid>
{
    /// <summary>
    /// Set on mouse-down in screen coordinates and read on every move to measure how far the
    /// pointer has travelled since the press.
    /// </summary>
    private Point startPoint;
    /// <summary>
    /// Private format name used both to package the drag payload and to test incoming drags, so
    /// DragOver and Drop accept only data packaged under this exact string.
    /// </summary>
    private const string DataFormat = "DataGridItemData";
    /// <summary>
    /// Height of the band at the top and bottom of the ScrollViewer that triggers auto-scroll
    /// during a drag, in device-independent units.
    /// </summary>
    private const double ScrollMargin = 20;
    /// <summary>
    /// Offset change applied per DragOver event while the pointer is inside a scroll band.
    /// </summary>
    private const double ScrollSpeed = 10;
    /// <summary>
    /// Found in OnLoaded and stays null until the grid has loaded, which turns auto-scroll and the
    /// wheel override into no-ops.
    /// </summary>
    private ScrollViewer? scrollViewer;
    /// <summary>
    /// The layer and the adorner exist only for the duration of one DoDragDrop call and are cleared
    /// once it returns.
    /// </summary>
    private AdornerLayer? _adornerLayer;
    private DragDropAdorner? _adorner;
    protected override void OnAttached()
    {
        base.OnAttached();
        // Tunneling Preview events are used so these handlers see the press and move before the
        // grid's own bubbling mouse handling.
        AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
        AssociatedObject.PreviewDragOver += OnPreviewDragOver;
        AssociatedObject.Drop += OnDrop;
        AssociatedObject.Loaded += OnLoaded;
        AssociatedObject.AllowDrop = true;  // 初期設定
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
        AssociatedObject.PreviewDragOver -= OnPreviewDragOver;
        AssociatedObject.Drop -= OnDrop;
        AssociatedObject.Loaded -= OnLoaded;
        AssociatedObject.AllowDrop = false;
        // The wheel handler is attached to the ancestor ScrollViewer rather than to the grid, so
        // it has to be removed from there separately.
        if (scrollViewer != null) scrollViewer.PreviewMouseWheel -= OnPreviewMouseWheel;
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        // The property must already hold a bool, because a missing entry makes this unboxing cast
        // throw; the same precondition applies to every handler below.
        if ((bool)Application.Current.Properties["OnDropエスケープ"]) return;
        // The search starts at the grid itself, which is not a ScrollViewer, so it finds the
        // nearest enclosing ScrollViewer rather than the grid's own internal one.
        scrollViewer = FindAncestor<ScrollViewer>(AssociatedObject);
        if (scrollViewer != null)
        {
            // Each Loaded resets the view to the top-left and hooks the wheel again, once.
            scrollViewer.ScrollToVerticalOffset(0);
            scrollViewer.ScrollToHorizontalOffset(0);
            scrollViewer.PreviewMouseWheel -= OnPreviewMouseWheel;
            scrollViewer.PreviewMouseWheel += OnPreviewMouseWheel;
        }
        AssociatedObject.AllowDrop = true;  // Loadedイベントで再設定
        Console.WriteLine("AllowDrop set to true");
    }

    private void OnPreviewMouseWheel(object? sender, MouseWheelEventArgs e)
    {
        if ((bool)Application.Current.Properties["OnDropエスケープ"]) return;
        if (scrollViewer != null)
        {
            // A wheel notch away from the user reports a positive Delta, typically 120, so
            // subtracting it moves the offset up by 120 units. Marking the event handled
            // suppresses the default wheel scrolling.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
            Console.WriteLine("Mouse wheel scrolled");
        }
    }

    /// <summary>
    /// Returns the element's top-left corner in screen pixels relative to its monitor's origin. For
    /// example, a point at screen (2000, 100) on a monitor whose bounds start at X = 1920 yields
    /// (80, 100). The element must be inside a Window.
    /// </summary>
    private Point GetAdjustedScreenPosition(UIElement element)
    {
        var relativePoint = element.TransformToAncestor(Window.GetWindow(element)).Transform(new Point(0, 0));
        var screenPoint = Window.GetWindow(element).PointToScreen(relativePoint);

        // Coordinates are truncated to whole pixels only to pick the monitor; the returned point
        // keeps its fractions.
        var screen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)screenPoint.X, (int)screenPoint.Y));
        screenPoint.X -= screen.Bounds.X;
        screenPoint.Y -= screen.Bounds.Y;

        Console.WriteLine($"Adjusted Screen Position: {screenPoint}");

        return screenPoint;
    }

    /// <summary>
    /// Maps the element's origin to its window and then to screen pixels, so the element must be
    /// hosted in a Window.
    /// </summary>
    private Point GetScreenPosition(UIElement element)
    {
        var relativePoint = element.TransformToAncestor(Window.GetWindow(element)).Transform(new Point(0, 0));
        return Window.GetWindow(element).PointToScreen(relativePoint);
       
    }

    private Point GetScreenPosition(UIElement element,  MouseEventArgs e)
    {
        var p = GetScreenPosition(e.Source as UIElement);
        var relativePoint = element.TransformToAncestor(Window.GetWindow(element)).Transform(p);
        return Window.GetWindow(element).PointToScreen(relativePoint);

    }

    private void OnPreviewMouseLeftButtonDown(object? sender, MouseButtonEventArgs e)
    {
        if ((bool)Application.Current.Properties["OnDropエスケープ"]) return;
        var dataGrid = sender as DataGrid;


        // OriginalSource is the innermost element hit, such as the text inside a cell, so the code
        // walks up to the owning cell. The result is null for headers or the empty area below the
        // rows.
        var cell = FindAncestor<DataGridCell>((DependencyObject)e.OriginalSource);
        // The index stays -1 when no cell was hit, when ItemsSource is not an IList, or when the
        // item is not found.
        int nIndex = -1;
        if (cell != null)
        {
            var dataItem = cell.DataContext;
            var items = dataGrid?.ItemsSource as IList;
            if (items != null)
            {
                // IndexOf compares with Equals, so if equal items repeat, the index of the first
                // one is recorded.
                nIndex = items.IndexOf(dataItem);
            }
        }
        Application.Current.Properties["DG選択位置"] = nIndex; 


        // The sender is the grid, because the handler is registered on AssociatedObject.
        Point p = e.GetPosition((IInputElement)sender);

        // The start point is stored in screen coordinates so it can be compared with the
        // pointer's screen position in OnPreviewMouseMove.
        startPoint = AssociatedObject.PointToScreen(p);
    }

    private void OnPreviewMouseMove(object? sender, MouseEventArgs e)
    {
        if ((bool)Application.Current.Properties["OnDropエスケープ"]) return;
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            Point currentPosition = AssociatedObject.PointToScreen(e.GetPosition(AssociatedObject));
            // Example: with a start of (100, 200) and a current position of (105, 200), diff.X is
            // -5. If the horizontal threshold is 4, the absolute value 5 exceeds it and a drag
            // begins.
            Vector diff = startPoint - currentPosition;

            Console.WriteLine($"Current Position: {currentPosition}, Start Position: {startPoint}, Diff: {diff}");

            if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                var dataGrid = sender as DataGrid;
                // When no adorner layer is found, the drag still proceeds without the red
                // highlight.
                _adornerLayer = AdornerLayer.GetAdornerLayer(dataGrid);

                var cell = FindAncestor<DataGridCell>((DependencyObject)e.OriginalSource);

                if (_adornerLayer != null && cell != null)
                {
                    _adorner = new DragDropAdorner(cell);
                    _adornerLayer.Add(_adorner);
                }

                if (cell != null)
                {
                    // The cell's DataContext is the whole row item, so the row object travels as
                    // the payload, not the single cell value.
                    var dragData = new DataObject(DataFormat, cell.DataContext);
                    // Invoke on the UI thread runs the delegate synchronously, and DoDragDrop does
                    // not return until the drop or cancel. The target's Drop handler therefore
                    // runs inside this call, and the lines after it run only once the drag is
                    // over.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            DragDrop.DoDragDrop(cell, dragData, DragDropEffects.Move);  // 実体の Drag 機構 !!
                        }
                        catch (System.Runtime.InteropServices.COMException comEx)
                        {
                            Console.WriteLine("COMException エラーメッセージ: " + comEx.Message);
                            Console.WriteLine($"HRESULT: {comEx.HResult}");
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("一般的なエラーメッセージ: " + ex.Message);
                        }
                    }));
                    Console.WriteLine("DragDrop initiated");
                }
                else
                {
                    Console.WriteLine("DataGridCell not found");
                }

                // The highlight is removed after every drag attempt, whether it was dropped,
                // cancelled or ended by a caught exception.
                if (_adornerLayer != null && _adorner != null)
                {
                    _adornerLayer.Remove(_adorner);
                    _adorner = null;
                }
            }
        }
    }


    private void OnDrop(object? sender, DragEventArgs e)
    {
        if ((bool)Application.Current.Properties["OnDropエスケープ"]) return;
        if (e.Data.GetDataPresent(DataFormat))
        {
            object? droppedData = e.Data.GetData(DataFormat);
            DataGrid? dataGrid = sender as DataGrid;
            // The target row is the cell under the pointer at the moment of the drop; a drop on
            // empty space has no cell and is only logged.
            DataGridCell? cell = FindAncestor<DataGridCell>((System.Windows.DependencyObject)e.OriginalSource);

            if (cell != null)
            {
                object targetItem = cell.DataContext;
                IList? items = dataGrid?.ItemsSource as IList;

                if (items != null)
                {
                    // The target index is taken before removal, so a downward move lands after the
                    // target and an upward move lands before it. For [A,B,C,D,E], dropping B (1)
                    // on E (4) removes B and inserts it at 4, giving [A,C,D,E,B]. Dropping E (4)
                    // on B (1) gives [A,E,B,C,D].
                    int removedIdx = items.IndexOf(droppedData);
                    int targetIdx = items.IndexOf(targetItem);

                    // An item dragged from a list with a different ItemsSource is not found (-1),
                    // so nothing changes.
                    if (removedIdx != -1 && targetIdx != -1)
                    {
                        items.RemoveAt(removedIdx);
                        items.Insert(targetIdx, droppedData);

                        Console.WriteLine($"Item moved from {removedIdx} to {targetIdx}");

                        // The check matches the full runtime type name as a string. PageMain is
                        // read from the application properties and gets the same sender and event
                        // arguments only after the list has already been reordered, then its save
                        // runs.
                        if (targetItem.GetType().ToString() == "GreatPlayer.Models.一行の要素")
                        {
                            var pageMain = (PageMain)Application.Current.Properties["PageMain"];
                            pageMain.DG1_Drop(sender, e);
                            pageMain.フォトズの全保存();
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine("Target item not found");
            }
        }
        else
        {
            Console.WriteLine("Data format not present");
        }
    }

    private void OnPreviewDragEnter(object sender, DragEventArgs e)
    {
        if ((bool)Application.Current.Properties["OnDropエスケープ"]) return;
        if (e.Data.GetDataPresent(DataFormat))
        {
            e.Effects = DragDropEffects.Move;
            Console.WriteLine("DragDropEffects.Move set on Enter");
        }
        else
        {
            e.Effects = DragDropEffects.None;
            Console.WriteLine("DragDropEffects.None set on Enter");
        }
        e.Handled = true;
    }

    /// <summary>
    /// Setting Move only for this behavior's own format shows a no-drop cursor for anything else,
    /// and marking the event handled keeps the grid's own drag logic out.
    /// </summary>
    private void OnPreviewDragOver(object sender, DragEventArgs e)
    {
        if ((bool)Application.Current.Properties["OnDropエスケープ"]) return;
        if (e.Data.GetDataPresent(DataFormat))
        {
            e.Effects = DragDropEffects.Move;
            Console.WriteLine("DragDropEffects.Move set on Over");
        }
        else
        {
            e.Effects = DragDropEffects.None;
            Console.WriteLine("DragDropEffects.None set on Over");
        }
        e.Handled = true;

        // スクロールビューアーの現在の位置を取得
        if (scrollViewer != null)
        {
            // Example: with an ActualHeight of 400, Y = 10 is under 20 and scrolls up by 10, while
            // Y = 385 is over 380 and scrolls down by 10. Scrolling repeats as further DragOver
            // events arrive.
            Point mousePosition = e.GetPosition(scrollViewer);
            Console.WriteLine($"Mouse Position: {mousePosition.Y}, ScrollViewer Height: {scrollViewer.ActualHeight}");

            // 上部マージンに達した場合にスクロール
            if (mousePosition.Y < ScrollMargin)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - ScrollSpeed);
                Console.WriteLine("Scrolling up");
            }
            // 下部マージンに達した場合にスクロール
            else if (mousePosition.Y > scrollViewer.ActualHeight - ScrollMargin)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + ScrollSpeed);
                Console.WriteLine("Scrolling down");
            }
        }
        else
        {
            Console.WriteLine("ScrollViewer not found.");
        }
    }

    /// <summary>
    /// The search starts with the given object itself, so it returns that object when it already is
    /// a T. It then follows visual parents only and returns null after passing the root.
    /// </summary>
    private static T? FindAncestor<T>(DependencyObject current) where T : DependencyObject
    {
        while (current != null)
        {
            if (current is T)
            {
                return (T)current;
            }
            current = VisualTreeHelper.GetParent(current);
        }
        return null;
    }
}
