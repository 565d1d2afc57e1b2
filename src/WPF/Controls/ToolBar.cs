/*
 * Extends the WPF ToolBar so its overflow panel and overflow button get a chosen background, and
 * so the overflow button and the drag thumb can be hidden. OnApplyTemplate finds those template
 * parts and stores the button and the thumb. The visibility setters and the SizeChanged handler
 * then act on them, and the handler shows the overflow button only while HasOverflowItems is true.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
// Generic.xaml ＋ ＠TemplatePart が必要です。

namespace WPF.Controls
{
    /// <summary>
    /// オーバーフローの色を変更できるツールバー
    /// </summary>
    public class ToolBar : System.Windows.Controls.ToolBar
    {
        /// <summary>
        /// ツールバーオーバーフローパネルのBackgroundプロパティ
        /// </summary>
        public Brush OverflowPanelBackground { get; set; }

        /// <summary>
        /// Write-only, and it takes effect only after OnApplyTemplate has found the overflow
        /// button; values set earlier are not kept.
        /// </summary>
        public Visibility IsOverflowButtonVisible { set { if (overflowButton != null) overflowButton.Visibility = value; } }
        public Visibility IsThumbVisible { set { thumbVisibility = value; if (thumb != null) thumb.Visibility = value; } }

        private Visibility thumbVisibility = Visibility.Visible;

        private System.Windows.Controls.Primitives.Thumb thumb;
        private System.Windows.Controls.Primitives.ToggleButton overflowButton;

        public ToolBar()
        {
            // Overflow can change with width, so the overflow button's visibility is recomputed on
            // each resize.
            this.SizeChanged += new SizeChangedEventHandler(ToolBar_SizeChanged);
        }

        void ToolBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.HasOverflowItems)
            {
                this.IsOverflowButtonVisible = Visibility.Visible;
            }
            else
            {
                this.IsOverflowButtonVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// テンプレートの拡張
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            System.Windows.Controls.Primitives.ToolBarOverflowPanel overflowPanel = this.GetTemplateChild("PART_ToolBarOverflowPanel") as System.Windows.Controls.Primitives.ToolBarOverflowPanel;

            // Both backgrounds fall back to the toolbar's own Background when
            // OverflowPanelBackground is null. That property is read only here, so later changes
            // to it are applied only when the template is applied again.
            if (overflowPanel != null)
            {
                // Toolbarに追加するとBacgroundが設定されてしまうので
                // Toolbarに追加する前に設定する

                // 背景
                overflowPanel.Background = this.OverflowPanelBackground ?? this.Background;

                // マージン
                overflowPanel.Margin = new Thickness(0.0);

                overflowButton = overflowPanel.FindName("OverflowButton") as System.Windows.Controls.Primitives.ToggleButton;
                if (overflowButton != null)
                {
                    // 背景
                    overflowButton.Background = this.OverflowPanelBackground ?? this.Background;
                }
            }

            // thumbVisibility replays any IsThumbVisible value set before the template existed.
            thumb = this.GetTemplateChild("ToolBarThumb") as System.Windows.Controls.Primitives.Thumb;
            if ( thumb != null )
            {
                thumb.Visibility = thumbVisibility;
            }

            // toolbarのBorderThicknessは外まで１つ切り取る、Generic.xaml参照
            this.BorderThickness = new Thickness(1.0);
        }
    }
}
