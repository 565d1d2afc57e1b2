namespace AlraVio {
    /// <summary>
    /// Vereint die Schaltflächen der Werkzeugleiste
    /// </summary>
    public class ChartToolBar : System.Windows.Forms.Integration.ElementHost {
        /// <summary>
        /// ChartBox, auf denen die Werkzeugleiste liegt
        /// </summary>
        private ChartBox chartBox { get; set; }

        /// <summary>
        /// Werkzeigleiste
        /// </summary>
        private WPF.Controls.ToolBar toolBarBox = new WPF.Controls.ToolBar();

        /// <summary>
        /// Werkzeigleiste, auf denen die Schaltflächen auf die Einstellungen liegen
        /// </summary>
        private WPF.Controls.ToolBar toolBarSettings = new WPF.Controls.ToolBar();

        /// <summary>
        /// Werkzeigleiste, auf denen die Schaltflächen auf die Anzeigeoptionen liegen
        /// </summary>
        private WPF.Controls.ToolBar toolBarOptions = new WPF.Controls.ToolBar();

        /// <summary>
        /// System.Windows.Controls-Objekt, Behälter, in dem die Werkzeugleisten liegen
        /// </summary>
        private System.Windows.Controls.ToolBarTray tray = new System.Windows.Controls.ToolBarTray();

        /// <summary>
        /// Schaltfläche zum Schließen der ChartBox
        /// </summary>
        private System.Windows.Controls.Button buttonClose = new System.Windows.Controls.Button();

        /// <summary>
        /// Schaltfläche zum Ausblenden der ChartBox
        /// </summary>
        private System.Windows.Controls.Button buttonHide = new System.Windows.Controls.Button();

        /// <summary>
        /// Schaltfläche zum Verschieben der ChartBox in den Hintergrund
        /// </summary>
        private System.Windows.Controls.Button buttonSendToBack = new System.Windows.Controls.Button();

        /// <summary>
        /// Schaltfläche zum in die Zwischenablage kopieren
        /// </summary>
        private System.Windows.Controls.Button buttonCopy = new System.Windows.Controls.Button();

        /// <summary>
        /// Schaltfläche zum Drucken der Grafik
        /// </summary>
        private System.Windows.Controls.Button buttonPrint = new System.Windows.Controls.Button();

        /// <summary>
        /// Schaltfläche für eine Referenz auf der Y-Achse
        /// </summary>
        private System.Windows.Controls.Button buttonReference = new System.Windows.Controls.Button();

        /// <summary>
        /// Schaltfläche für eine Referenz auf der X-Achse
        /// </summary>
        private System.Windows.Controls.Button buttonReferenceX = new System.Windows.Controls.Button();

        /// <summary>
        /// Schaltfläche für die Auswahl des Diagrammtyps
        /// </summary>
        private System.Windows.Controls.Button buttonSeries = new System.Windows.Controls.Button();

        /// <summary>
        /// Schaltfläche für die Legendeneinstellungen
        /// </summary>
        private System.Windows.Controls.Button buttonLegendSettings = new System.Windows.Controls.Button();

        /// <summary>
        /// Schaltfläche für die Achseneinstellungen
        /// </summary>
        private System.Windows.Controls.Button buttonAxesSettings = new System.Windows.Controls.Button();

        /// <summary>
        /// Zustand - Beschriftung aktiv oder nicht
        /// </summary>
        private System.Windows.Controls.CheckBox buttonShowLabel = new System.Windows.Controls.CheckBox();

        /// <summary>
        /// Zustand - Achsen aktiv oder nicht
        /// </summary>
        private System.Windows.Controls.CheckBox buttonShowAxis = new System.Windows.Controls.CheckBox();

        /// <summary>
        /// Zustand - Legende aktiv oder nicht
        /// </summary>
        private System.Windows.Controls.CheckBox buttonShowLegend = new System.Windows.Controls.CheckBox();

        /// <summary>
        /// Zustand - 3D-Darstellung aktiv oder nicht
        /// </summary>
        private System.Windows.Controls.CheckBox buttonShow3D = new System.Windows.Controls.CheckBox();

        /// <summary>
        /// Zustand - An-/Abgedockt aktiv aktiv oder nicht
        /// </summary>
        public System.Windows.Controls.CheckBox buttonUndock = new System.Windows.Controls.CheckBox();

        /// <summary>
        /// Auswahl des Hintergrunds der ChartBox
        /// </summary>
        private System.Windows.Controls.Ribbon.RibbonMenuButton buttonBackground = new System.Windows.Controls.Ribbon.RibbonMenuButton();

        /// <summary>
        /// Auswahl eines flachen Hintergrunds, d.h. Hintergund der ChartBox = Hintergrund des Hintergrund des Fensters
        /// </summary>
        public System.Windows.Controls.Ribbon.RibbonMenuItem buttonBackgroundFlat = new System.Windows.Controls.Ribbon.RibbonMenuItem();

        /// <summary>
        /// Auswahl eines Hintergrunds mit einem Rahmen
        /// </summary>
        public System.Windows.Controls.Ribbon.RibbonMenuItem buttonBackgroundSingleBorder = new System.Windows.Controls.Ribbon.RibbonMenuItem();

        /// <summary>
        /// Auswahl einer frei wählbaren Hintergrundfarbe (im Programmcode bedingt unterstützt)
        /// </summary>
        public System.Windows.Controls.Ribbon.RibbonMenuItem buttonBackgroundColor = new System.Windows.Controls.Ribbon.RibbonMenuItem();

        /// <summary>
        /// Auswahl des Standard-Hintergrunds
        /// </summary>
        public System.Windows.Controls.Ribbon.RibbonMenuItem buttonBackgroundDefault = new System.Windows.Controls.Ribbon.RibbonMenuItem();


        /// <summary>
        /// Trennlinie zwischen Schaltflächensätzen
        /// </summary>
        private System.Windows.Controls.Separator seperator1 = new System.Windows.Controls.Separator();

        /// <summary>
        /// Trennlinie zwischen Schaltflächensätzen
        /// </summary>
        private System.Windows.Controls.Separator seperator2 = new System.Windows.Controls.Separator();

        /// <summary>
        /// Trennlinie zwischen Schaltflächensätzen
        /// </summary>
        private System.Windows.Controls.Separator seperator3 = new System.Windows.Controls.Separator();

        /// <summary>
        /// Trennlinie zwischen Schaltflächensätzen
        /// </summary>
        private System.Windows.Controls.Separator seperator4 = new System.Windows.Controls.Separator();

        /// <summary>
        /// Trennlinie zwischen Schaltflächensätzen
        /// </summary>
        private System.Windows.Controls.Separator seperator5 = new System.Windows.Controls.Separator();

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="cb">Übergabeobjekt ChartBox</param>
        public ChartToolBar(ChartBox cb) {

            //ChartBox speichern
            chartBox = cb;

            // Position etc.
            this.Location = new System.Drawing.Point(chartBox.chart.Left, Global.margin);
            this.Size = new System.Drawing.Size(cb.chart.Width, Global.toolBoxHeight);

            //tray definieren
            tray.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            tray.Background = MainWindow.BlueGradientColorBrush.Clone();
            Child = tray;
            tray.ToolBars.Add(toolBarBox);
            tray.ToolBars.Add(toolBarSettings);
            tray.ToolBars.Add(toolBarOptions);
            tray.IsLocked = true;

            toolBarBox.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            toolBarBox.MouseEnter += toolBar_MouseEnter;

            toolBarSettings.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            toolBarSettings.MouseEnter += toolBar_MouseEnter;

            toolBarOptions.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            toolBarOptions.MouseEnter += toolBar_MouseEnter;

            // Schaltfläche zum Schließen
            buttonClose.Content = Tools.CloneImage(Global.window.ImageClose);
            buttonClose.ToolTip = ToolTips.BoxCloseToolTip;
            buttonClose.Click += buttonClose_Click;
            toolBarBox.Items.Add(buttonClose);

            // Schaltfläche zum Ausblenden der ToolBar
            buttonHide.Content = Tools.CloneImage(Global.window.ImageHide16);
            buttonHide.ToolTip = ToolTips.BoxHideToolbarToolTip;
            buttonHide.Click += buttonHide_Click;
            toolBarBox.Items.Add(buttonHide);

            // Schaltfläche ans Ende der z-Reihenfolge verschieben
            buttonSendToBack.Content = Tools.CloneImage(Global.window.ImageSendToBack);
            buttonSendToBack.ToolTip = ToolTips.BoxSendToBackToolTip;
            buttonSendToBack.Click += buttonSendToBack_Click;
            toolBarBox.Items.Add(buttonSendToBack);

            toolBarBox.Items.Add(seperator1);

            // Schaltfläche zum Drcken des Graphen
            buttonPrint.Content = Tools.CloneImage(Global.window.ImagePrinter16);
            buttonPrint.ToolTip = ToolTips.ChartPrintToolTip;
            buttonPrint.Click += buttonPrint_Click;
            toolBarBox.Items.Add(buttonPrint);

            // Schaltfläche zum Kopieren in die Zwischenablage
            buttonCopy.Content = Tools.CloneImage(Global.window.ImageCopy);
            buttonCopy.ToolTip = ToolTips.ChartCopyToolTip;
            buttonCopy.Click += buttonCopy_Click;
            toolBarBox.Items.Add(buttonCopy);

            // Schaltfläche zum An-/Abdocken
            buttonUndock.Content = Tools.CloneImage(Global.window.ImageFrame16);
            buttonUndock.ToolTip = ToolTips.ChartUndockedToolTip;
            buttonUndock.Click += chartBox.Undock_Click;
            toolBarBox.Items.Add(buttonUndock);

            //Referenz Y-Achse
            buttonReference.Content = Tools.CloneImage(Global.window.ImageReference);
            buttonReference.ToolTip = ToolTips.ChartReferenceToolTip;
            buttonReference.Click += buttonReference_Click;
            toolBarSettings.Items.Add(buttonReference);

            //Referenz X-Achse
            buttonReferenceX.Content = Tools.CloneImage(Global.window.ImageReferenceX);
            buttonReferenceX.ToolTip = ToolTips.ChartReferenceXAxisToolTip;
            buttonReferenceX.Click += buttonReferenceX_Click;
            toolBarSettings.Items.Add(buttonReferenceX);

            toolBarSettings.Items.Add(seperator3);

            // Schaltfläche für den Diagrammtyp
            buttonSeries.Content = Tools.CloneImage(Global.window.ImageChartType16);
            buttonSeries.ToolTip = ToolTips.ChartTypeToolTip;
            buttonSeries.Click += chartBox.ChartType_Click;
            toolBarSettings.Items.Add(buttonSeries);

            // Schaltfläche zum Editor "Legende bearbeiten"
            buttonLegendSettings.Content = Tools.CloneImage(Global.window.ImageChartSetLegend16);
            buttonLegendSettings.ToolTip = ToolTips.ChartLegendSettingsToolTip;
            buttonLegendSettings.Click += chartBox.LegendSettings_Click;
            toolBarSettings.Items.Add(buttonLegendSettings);

            // Schaltfläche zum Editor "Achsen bearbeiten"
            buttonAxesSettings.Content = Tools.CloneImage(Global.window.ImageChartSetAxis16);
            buttonAxesSettings.ToolTip = ToolTips.ChartAxesSettingsToolTip;
            buttonAxesSettings.Click += chartBox.ChartAxisSettings_Click;
            toolBarSettings.Items.Add(buttonAxesSettings);

            // Hintergrund der Grafik
            buttonBackground.SmallImageSource = Tools.CloneSmallImage(Global.window.ImageBackground16);
            buttonBackground.ToolTip = ToolTips.ChartBackgroundToolTip;
            buttonBackground.BorderThickness = new System.Windows.Thickness(0);
            toolBarOptions.Items.Add(buttonBackground);

            // Hintergrund: Flat
            buttonBackgroundFlat.Header = "Flat";
            buttonBackgroundFlat.Click += buttonBackgroundFlat_Click;
            buttonBackground.Items.Add(buttonBackgroundFlat);
            buttonBackgroundFlat.MouseOverBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightBlue);

            // Hintergrund: Single Border
            buttonBackgroundSingleBorder.Header = "Single border";
            buttonBackgroundSingleBorder.Click += buttonBackgroundSingleBorder_Click;
            buttonBackground.Items.Add(buttonBackgroundSingleBorder);
            buttonBackgroundSingleBorder.MouseOverBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightBlue);

            // Hintergrund: Single Color
            buttonBackgroundColor.Header = "Single color";
            buttonBackgroundColor.Click += buttonBackgroundColor_Click;
            buttonBackground.Items.Add(buttonBackgroundColor);
            buttonBackgroundColor.MouseOverBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightBlue);

            // Hintergrund: Default
            buttonBackgroundDefault.Header = "Default";
            buttonBackgroundDefault.Click += buttonBackgroundDefault_Click;
            buttonBackground.Items.Add(buttonBackgroundDefault);
            buttonBackgroundDefault.MouseOverBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightBlue);

            // Schaltfläche zum De-/Aktivieren der Legende
            buttonShowLegend.Content = Tools.CloneImage(Global.window.ImageChartShowLegend16);
            buttonShowLegend.ToolTip = ToolTips.ChartShowLegendToolTip;
            buttonShowLegend.Click += buttonShowLegend_Click;
            buttonShowLegend.BorderThickness = new System.Windows.Thickness(0);
            toolBarOptions.Items.Add(buttonShowLegend);

            // Schaltfläche zum De-/Aktivieren der Achsen
            buttonShowAxis.Content = Tools.CloneImage(Global.window.ImageChartShowAxis16);
            buttonShowAxis.ToolTip = ToolTips.ChartShowAxisToolTip;
            buttonShowAxis.Click += buttonShowAxis_Click;
            buttonShowAxis.BorderThickness = new System.Windows.Thickness(0);
            toolBarOptions.Items.Add(buttonShowAxis);

            // Schaltfläche zum De-/Aktivieren der Formelbeschriftung
            buttonShowLabel.Content = Tools.CloneImage(Global.window.ImageChartShowLabel16);
            buttonShowLabel.ToolTip = ToolTips.ChartShowLabelToolTip;
            buttonShowLabel.Click += buttonShowLabel_Click;
            buttonShowLabel.BorderThickness = new System.Windows.Thickness(0);
            toolBarOptions.Items.Add(buttonShowLabel);

            // Schaltfläche zum De-/Aktivieren der 3D-Darstellung
            buttonShow3D.Content = Tools.CloneImage(Global.window.ImageChartShow3D16);
            buttonShow3D.ToolTip = ToolTips.ChartShow3DToolTip;
            buttonShow3D.Click += buttonShow3D_Click;
            buttonShow3D.BorderThickness = new System.Windows.Thickness(0);
            toolBarOptions.Items.Add(buttonShow3D);

            //Zustand der fixierten Schaltflächen setzen
            RefreshToolBarState();
        }


        /// <summary>
        /// Hintergrundauswahl: Default
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonBackgroundDefault_Click(object sender, System.Windows.RoutedEventArgs e) {
            ClearBGCheckMark();
            ((System.Windows.Controls.Ribbon.RibbonMenuItem)sender).IsChecked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Default;
        }


        /// <summary>
        /// Hintergrundauswahl: Color
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonBackgroundColor_Click(object sender, System.Windows.RoutedEventArgs e) {
            ClearBGCheckMark();
            ((System.Windows.Controls.Ribbon.RibbonMenuItem)sender).IsChecked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Color;
        }


        /// <summary>
        /// Hintergrundauswahl: Single Border
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonBackgroundSingleBorder_Click(object sender, System.Windows.RoutedEventArgs e) {
            ClearBGCheckMark();
            ((System.Windows.Controls.Ribbon.RibbonMenuItem)sender).IsChecked = true;
            chartBox.bgStyle = ChartBackgroundStyle.SingleBorder;
        }


        /// <summary>
        /// Hintergrundauswahl: Flat
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonBackgroundFlat_Click(object sender, System.Windows.RoutedEventArgs e) {
            ClearBGCheckMark();
            ((System.Windows.Controls.Ribbon.RibbonMenuItem)sender).IsChecked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Flat;
        }


        /// <summary>
        /// Alle Haken auf Hintergrundauswahlen löschen
        /// </summary>
        private void ClearBGCheckMark() {
            buttonBackgroundFlat.IsChecked = false;
            buttonBackgroundDefault.IsChecked = false;
            buttonBackgroundColor.IsChecked = false;
            buttonBackgroundSingleBorder.IsChecked = false;
        }


        /// <summary>
        /// Cursor für die Toolbar eingestellt
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Mouse Event Args</param>
        private void toolBar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }


        /// <summary>
        /// fixierte Schaltflächen auf Werkzeugleisten korrigieren
        /// </summary>
        public void RefreshToolBarState() {
            // Achsen:
            CheckShowAxis();

            // 3D:
            CheckShow3D();

            // Label - Text:
            CheckShowLabel();

            // Legend:
            CheckShowLegend();
        }


        /// <summary>
        /// Anpassung an Parentgr0tö
        /// </summary>
        public void Resize() {
            this.Width = chartBox.chart.Width;
        }


        /// <summary>
        /// Schaltfläche Close
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonClose_Click(object sender, System.Windows.RoutedEventArgs e) {
            chartBox.Free();
        }


        /// <summary>
        /// Schaltfläche SendToBack
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonSendToBack_Click(object sender, System.Windows.RoutedEventArgs e) {
            chartBox.SendToBack();
        }


        /// <summary>
        /// Schaltfläche Hide
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonHide_Click(object sender, System.Windows.RoutedEventArgs e) {
            MainWindow.HideBoxToolBar(chartBox);
        }


        /// <summary>
        /// Schaltfläche CopyChart
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonCopy_Click(object sender, System.Windows.RoutedEventArgs e) {
            chartBox.CopyChart();
        }


        /// <summary>
        /// Schaltfläche Drucken
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonPrint_Click(object sender, System.Windows.RoutedEventArgs e) {
            chartBox.chart.Printing.Print(true);
        }


        /// <summary>
        /// Referenzmenu Aufruf und Verarbeitung
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonReference_Click(object sender, System.Windows.RoutedEventArgs e) {
            ChartBoxHander.ChartReference(chartBox);
        }


        /// <summary>
        /// Referenzmenu Aufruf und Verarbeitung
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonReferenceX_Click(object sender, System.Windows.RoutedEventArgs e) {
            ChartBoxHander.ChartXReference(chartBox);
        }


        /// <summary>
        /// Achsendarstellung im Chart
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonShowAxis_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Wert toggeln
            chartBox.showAxis = !chartBox.showAxis;

            // Zustand der Schaltfläche setzen
            CheckShowAxis();
        }


        /// <summary>
        /// fixierte Achsenschaltflächen auf der Werkzeugleisten mit Zustand der Parameter korrigieren
        /// </summary>
        private void CheckShowAxis() {
            // Zustand der Schaltflächen auf der Toolbar prüfen und setzen
            if (chartBox.showAxis) {
                // Aktiviert
                buttonShowAxis.BorderBrush = MainWindow.toolBoxActivFrameColor;
            } else {
                // Nicht aktiviert
                buttonShowAxis.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }

            // Zustand der Schaltfläche auf der Toolbox prüfen und setzen
            buttonShowAxis.IsChecked = chartBox.showAxis;

            // Zustand der Schaltfläche im Menu prüfen und setzen
            if (chartBox == Global.actualChartBox) {
                Global.window.SetChartShowAxisCheckMark(chartBox.showAxis);
            }
        }


        /// <summary>
        /// Formelbeschriftung im Chart
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonShowLabel_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Wert toggeln
            chartBox.showLabel = !chartBox.showLabel;

            // Zustand der Schaltfläche setzen
            CheckShowLabel();
        }


        /// <summary>
        /// fixierte Schaltfläche Formelbeschriftung auf der Werkzeugleiste mit Zustand der Parameter korrigieren
        /// </summary>
        private void CheckShowLabel() {
            // Zustand der Schaltflächen auf der Toolbar prüfen und setzen
            if (chartBox.showLabel) {
                // Aktiviert
                buttonShowLabel.BorderBrush = MainWindow.toolBoxActivFrameColor;
            } else {
                // Nicht aktiviert
                buttonShowLabel.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }

            // Zustand der Schaltfläche auf der Toolbox prüfen und setzen
            buttonShowLabel.IsChecked = chartBox.showLabel;

            // Zustand der Schaltfläche im Menu prüfen und setzen
            if (chartBox == Global.actualChartBox) {
                Global.window.SetChartShowLabelCheckMark(chartBox.showLabel);
            }
        }


        /// <summary>
        /// 3D-Darstellung im Chart
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonShow3D_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Wert toggeln
            chartBox.enable3d = !chartBox.enable3d;

            // Zustand der Schaltfläche setzen
            CheckShow3D();
        }


        /// <summary>
        /// fixierte Schaltfläche 3D-Darstellung auf der Werkzeugleiste mit Zustand der Parameter korrigieren
        /// </summary>
        private void CheckShow3D() {
            // Zustand der Schaltflächen auf der Toolbar prüfen und setzen
            if (chartBox.enable3d) {
                // Aktiviert
                buttonShow3D.BorderBrush = MainWindow.toolBoxActivFrameColor;
            } else {
                // Nicht aktiviert
                buttonShow3D.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }

            // Zustand der Schaltfläche auf der Toolbox prüfen und setzen
            buttonShow3D.IsChecked = chartBox.enable3d;

            // Zustand der Schaltfläche im Menu prüfen und setzen
            if (chartBox == Global.actualChartBox) {
                Global.window.SetChartShow3DCheckMark(chartBox.enable3d);
            }
        }


        /// <summary>
        /// Legenden-Darstellung im Chart
        /// </summary>
        /// <param name="sender">Sendende Gui-Schaltfläche</param>
        /// <param name="e">Routed Event Args</param>
        private void buttonShowLegend_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Wert toggeln
            chartBox.showLegende = !chartBox.showLegende;

            // Zustand der Schaltfläche setzen
            CheckShowLegend();
        }


        /// <summary>
        /// fixierte Schaltfläche Legenden-Darstellung auf der Werkzeugleisten mit Zustand der Parameter korrigieren
        /// </summary>
        private void CheckShowLegend() {
            // Zustand der Schaltflächen auf der Toolbar prüfen und setzen
            if (chartBox.showLegende) {
                // Aktiviert
                buttonShowLegend.BorderBrush = MainWindow.toolBoxActivFrameColor;
            } else {
                // Nicht aktiviert
                buttonShowLegend.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
            // Zustand der Schaltfläche auf der Toolbox prüfen und setzen
            buttonShowLegend.IsChecked = chartBox.showLegende;

            // Zustand der Schaltfläche im Menu prüfen und setzen
            if (chartBox == Global.actualChartBox) {
                Global.window.SetChartShowLegendCheckMark(chartBox.showLegende);
            }
        }
    }
}
