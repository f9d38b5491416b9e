/*
 * Lets the user reorder the items of a ListView whose ItemsSource is an IList by dragging an item
 * onto another one. The press stores a screen-space start point, and a move beyond the system drag
 * distance outlines the item with a DragDropAdorner and runs a blocking DoDragDrop carrying the
 * item's DataContext. DragOver and Drop accept both this private format and file drops, and
 * DragOver auto-scrolls the enclosing ScrollViewer near its edges. After a move, PageMain saves
 * フォトズテーブル or プレイリスツテーブル data, depending on the target item's type.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GreatPlayer.Models;
using Microsoft.Xaml.Behaviors;

namespace GreatPlayer.Views.Behaviors;

public class ListViewDragDropBehavior : Behavior<ListView>
{
    private Point startPoint;
    private const string DataFormat = "ListViewItemData";
    private const double ScrollMargin = 20;
    /// <summary>
    /// Half the DataGrid behavior's step, so each DragOver event inside a band shifts the offset by
    /// 5.
    /// </summary>
    private const double ScrollSpeed = 5;
    private ScrollViewer? scrollViewer;
    private System.Windows.Documents.AdornerLayer? _adornerLayer;
    private DragDropAdorner? _adorner;

    protected override void OnAttached()
    {
        base.OnAttached();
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
        if (scrollViewer != null) scrollViewer.PreviewMouseWheel -= OnPreviewMouseWheel;
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        // The search begins at the ListView itself, so it finds an enclosing ScrollViewer, not the
        // list's own internal one.
        scrollViewer = FindAncestor<ScrollViewer>(AssociatedObject);
        if (scrollViewer != null)
        {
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
        if (scrollViewer != null)
        {
            // A positive Delta from a notch away from the user raises the view. Handling the event
            // stops the default wheel scroll.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
            Console.WriteLine("Mouse wheel scrolled");
        }
    }


    /// <summary>
    /// Gives the element's top-left in screen pixels measured from its monitor's origin. For
    /// example, a point at (2000, 100) on a monitor starting at X = 1920 returns (80, 100).
    /// </summary>
    private Point GetAdjustedScreenPosition(UIElement element)
    {
        var relativePoint = element.TransformToAncestor(Window.GetWindow(element)).Transform(new Point(0, 0));
        var screenPoint = Window.GetWindow(element).PointToScreen(relativePoint);

        var screen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)screenPoint.X, (int)screenPoint.Y));
        screenPoint.X -= screen.Bounds.X;
        screenPoint.Y -= screen.Bounds.Y;

        Console.WriteLine($"Adjusted Screen Position: {screenPoint}");

        return screenPoint;
    }
    private Point GetScreenPosition(UIElement element)
    {
        // Returns (0,0) for null or for an element that is not in a window.
        if (element == null) return new Point(0, 0);

        try
        {
            var relativePoint = element.TransformToAncestor(Window.GetWindow(element)).Transform(new Point(0, 0));
            return Window.GetWindow(element).PointToScreen(relativePoint);
        }
        catch
        {
            return new Point(0, 0);
        }
    }

    private Point GetScreenPosition(UIElement element, MouseEventArgs e)
    {
        var p = GetScreenPosition(e.Source as UIElement);
        var relativePoint = element.TransformToAncestor(Window.GetWindow(element)).Transform(p);
        return Window.GetWindow(element).PointToScreen(relativePoint);

    }


    private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // The sender is the ListView itself; only the start point is recorded here, with no
        // selected index published.
        Point p = e.GetPosition((IInputElement)sender);
        // The start point is stored in screen coordinates to match the pointer's screen position
        // in OnPreviewMouseMove.
        startPoint = AssociatedObject.PointToScreen(p);
    }

    private void OnPreviewMouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            // Both points are in screen coordinates, so their difference is the pointer's travel
            // since the press.
            Point currentPosition = AssociatedObject.PointToScreen(e.GetPosition(AssociatedObject));
            Vector diff = startPoint - currentPosition;

            Console.WriteLine($"Current Position: {currentPosition}, Start Position: {startPoint}, Diff: {diff}");

            if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                var listView = sender as ListView;
                _adornerLayer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(listView);

                // OriginalSource may be text inside the item template, so the code walks up to the
                // containing ListViewItem; pressing between items yields null and no drag.
                var listViewItem = FindAncestor<ListViewItem>((DependencyObject)e.OriginalSource);

                if (_adornerLayer != null && listViewItem != null)
                {
                    // The outline is sized to the item as currently rendered.
                    _adorner = new DragDropAdorner(listViewItem);
                    _adornerLayer.Add(_adorner);
                }

                if (listViewItem != null)
                {

                    var dragData = new System.Windows.DataObject(DataFormat, listViewItem.DataContext);
                    // DoDragDrop blocks until the drop or cancel, so the adorner cleanup below
                    // runs only after the drag has ended.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            DragDrop.DoDragDrop(listViewItem, dragData, DragDropEffects.Move);  // 実体の Drag 機構 !!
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
                    Console.WriteLine("ListViewItem not found");
                }

                // The outline is removed after every attempt, including cancelled drags and caught
                // exceptions.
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
        // A drop that carries only files passes this test, but the GetData call below then returns
        // null. A list without null entries does not find null, so nothing moves.
        if (e.Data.GetDataPresent(DataFormat) || e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
        {
            object? droppedData = e.Data.GetData(DataFormat);
            ListView? listView = sender as ListView;
            ListViewItem? listViewItem = FindAncestor<ListViewItem>((DependencyObject)e.OriginalSource);

            if (listViewItem != null)
            {
                object targetItem = listViewItem.DataContext;
                IList? items = listView?.ItemsSource as IList;

                if (items != null)
                {
                    // The target index is read before removal. Moving index 0 onto 2 in [A,B,C]
                    // gives [B,C,A], while moving 2 onto 0 gives [C,A,B].
                    int removeIndex = items.IndexOf(droppedData);
                    int targetIndex = items.IndexOf(targetItem);

                    if (removeIndex != -1 && targetIndex != -1)
                    {
                        items.RemoveAt(removeIndex);
                        items.Insert(targetIndex, droppedData);

                        Console.WriteLine("Item moved from {removeIndex} to {targetIndex}");
                        // The target's full type name chooses which PageMain save to call; items
                        // of any other type are reordered without a save.
                        if(targetItem.GetType().ToString() == "GreatPlayer.Models.フォトズテーブル")
                        {
                            ((PageMain)Application.Current.Properties["PageMain"]).フォトズの全保存();
                        }
                        else if(targetItem.GetType().ToString() == "GreatPlayer.Models.プレイリスツテーブル")
                        {
                            ((PageMain)Application.Current.Properties["PageMain"]).プレイリスツの全保存();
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
        if (e.Data.GetDataPresent(DataFormat)||e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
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


    private void OnPreviewDragOver(object sender, DragEventArgs e)
    {
        // Files from outside are allowed to show a Move cursor as well, matching the acceptance
        // test in OnDrop.
        if (e.Data.GetDataPresent(DataFormat) || e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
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
            // Example: with a height of 300, Y below 20 scrolls up by 5 and Y above 280 scrolls
            // down by 5 on each DragOver event.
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
    /// The search checks the starting object first, then climbs visual parents, and returns null
    /// when no ancestor of type T exists.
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
