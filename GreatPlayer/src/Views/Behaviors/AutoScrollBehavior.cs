/*
 * Keeps a ScrollViewer pinned to its bottom: while attached it watches ScrollChanged and scrolls
 * to the end whenever the content's extent height grows, so newly added content becomes visible,
 * while shrinking content or ordinary scrolling leaves the position alone.
 */
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace GreatPlayer.Views.Behaviors;

public class AutoScrollBehavior : Behavior<ScrollViewer>
{
    protected override void OnAttached()
    {
        base.OnAttached();
        // ScrollChangedイベントにハンドラを登録
        AssociatedObject.ScrollChanged += OnScrollChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        // ScrollChangedイベントのハンドラを解除
        AssociatedObject.ScrollChanged -= OnScrollChanged;
    }

    private void OnScrollChanged(object? sender, ScrollChangedEventArgs e)
    {
        // スクロールの内容が変更された場合に自動スクロール
        if (e.ExtentHeightChange > 0)
        {
            AssociatedObject.ScrollToEnd();
        }
    }
}
