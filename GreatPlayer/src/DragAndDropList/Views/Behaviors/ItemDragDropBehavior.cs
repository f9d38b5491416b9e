/*
 * Lets the user reorder items in an ItemsControl that is a ListView, or move them from one such
 * list to another, by dragging with the mouse. The attached IsEnabled property wires up the
 * preview handlers. Mouse down finds the pressed item by hit-testing the item containers. Mouse
 * move then starts DoDragDrop with that item, and drop removes it and inserts it at the item under
 * the pointer. Drag state lives in static fields shared by every control using the behavior, and
 * CleanUp clears it after DoDragDrop returns or on mouse up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace DragAndDropList.Views.Behaviors
{
    public class ItemDragDropBehavior
    {
        /// <summary>
        /// Defaults to false; the change callback only fires when the value actually changes, so
        /// setting true twice does not subscribe the handlers twice.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
            "IsEnabled", typeof(bool), typeof(ItemDragDropBehavior), new FrameworkPropertyMetadata(false, OnIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject target) =>
            (bool)target.GetValue(IsEnabledProperty);
        public static void SetIsEnabled(DependencyObject target, bool value) =>
            target.SetValue(IsEnabledProperty, value);



        /// <summary>
        /// A successful press sets these; the drop handler ignores any drop unless _isMouseDown is
        /// set, and _parent is the list the item came from.
        /// </summary>
        private static bool _isMouseDown;
        private static ItemsControl _parent;
        private static object _draggedItem;
        private static int _draggedItemIndex;

        /// <summary>
        /// Screen coordinates of the press, only passed on to CheckDistance.
        /// </summary>
        private static Point _originPoint;

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not ItemsControls are ignored silently.
            if (!(d is ItemsControl control)) return;
            if (GetIsEnabled(control))
            {
                control.PreviewMouseLeftButtonDown += control_PreviewMouseLeftButtonDown;
                control.PreviewMouseMove += control_PreviewMouseMove;
                control.PreviewDragEnter += control_PreviewDragEnter;
                control.PreviewDragOver += control_PreviewDragOver;
                control.PreviewDragLeave += control_PreviewDragLeave;
                control.PreviewDrop += control_PreviewDrop;
                control.PreviewMouseUp += control_PreviewMouseUp;
            }
            else
            {
                control.PreviewMouseLeftButtonDown -= control_PreviewMouseLeftButtonDown;
                control.PreviewMouseMove -= control_PreviewMouseMove;
                control.PreviewDragEnter -= control_PreviewDragEnter;
                control.PreviewDragOver -= control_PreviewDragOver;
                control.PreviewDragLeave -= control_PreviewDragLeave;
                control.PreviewDrop -= control_PreviewDrop;
                control.PreviewMouseUp -= control_PreviewMouseUp;
            }
        }



        private static void control_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Application.Current == null) return;
            // Each handler does nothing while this boolean application property is true.
            if ((bool)Application.Current.Properties["プレイリストタブが選択されているか"] == true) return;

            // _parent を取得
            _parent = sender as ItemsControl;
            FrameworkElement source = e.Source as FrameworkElement;

            if (_parent == null || source == null) return;

            // Passing e.GetPosition as a delegate lets the hit test ask for the pointer position
            // relative to each item container in turn.
            _draggedItemIndex = GetPlaylistsCurrentIndex(e.GetPosition, e, _parent);

            if (_draggedItemIndex == -1) return;

            // Reads the item through the ListView's Items, so a press that hits no item (index -1)
            // has already returned before this.
            _draggedItem = ((ListView)_parent).Items[_draggedItemIndex];
            Window window = Window.GetWindow(_parent);
            _originPoint = window.PointToScreen(e.GetPosition(window));
            _isMouseDown = true;
            Console.WriteLine("MouseLeftButtonDown");
        }

        private static void control_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (Application.Current == null) return;
            if ((bool)Application.Current.Properties["プレイリストタブが選択されているか"] == true) return;
            // Both the recorded press and a still-held left button are needed, so a move after the
            // button is released never starts a drag.
            if (_isMouseDown && e.LeftButton == MouseButtonState.Pressed)
            {
                // MouseDrag 開始
                Window window = Window.GetWindow(sender as DependencyObject);
                if (window == null) return;
                Point originPoint = window.PointToScreen(e.GetPosition(window));
                if (CheckDistance(_originPoint, originPoint))
                {
                    Console.WriteLine("DoDragDrop - Start");
                    // DoDragDrop does not return until the drag ends, so the drop handler runs
                    // inside this call while the static fields still hold the dragged item.
                    DragDrop.DoDragDrop(sender as DependencyObject, _draggedItem, DragDropEffects.Move);
                    Console.WriteLine("DoDragDrop - end");


                    // Resets the state once the drag has finished, whether or not it ended in a
                    // drop.
                    CleanUp();
                }
            }
        }



        private static void control_PreviewDragEnter(object sender, DragEventArgs e)
        {
            if (Application.Current == null) return;
            if ((bool)Application.Current.Properties["プレイリストタブが選択されているか"] == true) return;

            // The enter, over and leave handlers only log and leave the drag effects unchanged.
            Console.WriteLine("DragEnter : " + sender);
        }

        private static void control_PreviewDragOver(object sender, DragEventArgs e)
        {
            if (Application.Current == null) return;
            if ((bool)Application.Current.Properties["プレイリストタブが選択されているか"] == true) return;

            Console.WriteLine("DragOver : " + sender);
        }

        private static void control_PreviewDragLeave(object sender, DragEventArgs e)
        {
            if (Application.Current == null) return;
            if ((bool)Application.Current.Properties["プレイリストタブが選択されているか"] == true) return;

            Console.WriteLine("DragLeave : " + sender);
        }

        #region Drop


        // 
        // PreviewDrop ⇒ Drop ⇒ PreviewMouseUp ⇒ MouseMove の順
        // 

        private static void control_PreviewDrop(object sender, DragEventArgs e)
        {
            if (Application.Current == null) return;
            if ((bool)Application.Current.Properties["プレイリストタブが選択されているか"] == true) return;

            ItemsControl control = sender as ItemsControl;

            if (!_isMouseDown) return;
            if (control == null) return;

            // Preferring ItemsSource as an IList makes the move change the bound collection; Items
            // is used only when there is no list source.
            IList targetItems = control.ItemsSource as IList ?? control.Items;

            // Drop 直前のマウスポインタのあるリスト要素の位置
            int dropIndex = GetPlaylistsCurrentIndex(e.GetPosition, e, control);

            // Drag Control に保存したリスト要素     
            string moveClassName = _draggedItem.GetType().ToString();

            // リスト要素のないところにドロップした場合は何もしない
            if (dropIndex < 0) return;

            // Full type names are compared, so an item can only be dropped onto an item of exactly
            // the same runtime type.
            string classMove_to = (((ListView)sender).Items[dropIndex]).GetType().ToString();

            // Drop 先と Drag Control に保存されたリスト要素の型が異なる場合は何もしない
            if (moveClassName != classMove_to) return;

            if (_parent == control)
            {
                // Example: [A,B,C], drag A (index 0) onto C (index 2): Remove gives [B,C], Insert
                // at 2 gives [B,C,A].
                targetItems.Remove(_draggedItem);
                targetItems.Insert(dropIndex, _draggedItem);
            }
            else
            {
                // ドラッグ元が別のリストの場合
                IList sourceItems = _parent.ItemsSource as IList ?? _parent.Items;
                // Removes the item from the list it came from before inserting it into this one,
                // so it never sits in both.
                sourceItems.Remove(_draggedItem);
                targetItems.Insert(dropIndex < 0 ? 0 : dropIndex, _draggedItem);
            }

            // Marking the event handled stops later Drop handlers from acting on it.
            e.Handled = true;
            Console.WriteLine("Drop");
        }


        private static void control_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Application.Current == null) return;
            if ((bool)Application.Current.Properties["プレイリストタブが選択されているか"] == true) return;

            // Clears the press state when the button is released without a drag having started.
            CleanUp();
            Console.WriteLine("MouseUp");
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns true for any two points, so the drag begins on the first move with the button
        /// held.
        /// </summary>
        private static bool CheckDistance(Point x, Point y)
        {
            // 移動距離の条件はかけない
            return true;
        }


        private static void CleanUp()
        {
            _isMouseDown = false;
            _parent = null;
            _draggedItem = null;
        }

        #region a
        // _Parent は ListView など

        private static int GetPlaylistsCurrentIndex(GetPosition pos, DragEventArgs e, ItemsControl _parent)
        {
            // Returns the first index whose container contains the pointer, or -1; for three rows
            // with the pointer over the second, the result is 1.
            int _index = -1;
            for (int i = 0; i < _parent.Items.Count; ++i)
            {
                if (GetMouseTarget(GetPlaylistsItem(i, _parent), pos))
                {
                    _index = i;
                    break;
                }
            }
            return _index;
        }

        /// <summary>
        /// Same search as the drag-event overload, used for the mouse-button press.
        /// </summary>
        private static int GetPlaylistsCurrentIndex(GetPosition pos, MouseButtonEventArgs e, ItemsControl _parent)
        {
            int _index = -1;
            for (int i = 0; i < _parent.Items.Count; ++i)
            {
                if (GetMouseTarget(GetPlaylistsItem(i, _parent), pos))
                {
                    _index = i;
                    break;
                }
            }
            return _index;
        }

        private static ListViewItem GetPlaylistsItem(int index, ItemsControl _parent)
        {
            // Before the containers are generated this returns null, which GetMouseTarget treats
            // as a miss.
            if (_parent.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return null;
            return _parent.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }
        #endregion



        private static bool GetMouseTarget(Visual theTarget, GetPosition position)
        {
            if (theTarget == null) return false;
            if (theTarget.GetType() != typeof(ListViewItem)) return false;
            // The bounds and the pointer position are both in the container's own coordinates, so
            // they can be compared directly.
            Rect posBounds = VisualTreeHelper.GetDescendantBounds(theTarget);
            Point theMousePos = position((IInputElement)theTarget);
            return posBounds.Contains(theMousePos);
        }

        /// <summary>
        /// Matches the signature of GetPosition on the mouse and drag event args, so either can be
        /// passed as a method group.
        /// </summary>
        public delegate Point GetPosition(IInputElement element);

        #endregion
    }
}
