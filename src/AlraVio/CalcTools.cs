using System;
using System.ComponentModel;

namespace AlraVio
{
    /// <summary>
    /// Runs the calculation of the parsed worksheet. A BackgroundWorker evaluates the terms of
    /// ListTools.gridList with the ProCalc in Global.mathEngine, which is null while no
    /// calculation runs; when it has finished, the results are written on the UI thread by
    /// Display.ShowResultList. Stop cancels the worker, and UserBreak tells the number code so.
    /// </summary>
    public static class CalcTools
    {
        // true: only the terms that show a result are calculated, the others when a term uses them
        public static bool alternateTermMode = false;
        public static BackgroundWorker bgWorker = null;

        public static bool UserBreak()
        {
            BackgroundWorker bw = bgWorker;
            return bw != null && bw.CancellationPending;
        }

        public static void Calculate()
        {
            if (bgWorker != null) return;

            Global.mathEngine = new ProCalc();
            Global.calculatorBussy = true;
            KWTools.ResetDebug();

            bgWorker = new BackgroundWorker();
            bgWorker.WorkerSupportsCancellation = true;
            bgWorker.DoWork += new DoWorkEventHandler(DoCalculate);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(CalculateCompleted);
            bgWorker.RunWorkerAsync();
        }

        // the parse failed: the terms are dropped and the error is shown
        public static void OnTermReset()
        {
            ListTools.gridList.FreeTermList();
            KWTools.ResetEndCounter();
            ShowError();
        }

        private static void DoCalculate(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = (BackgroundWorker)sender;

            try
            {
                ReadBoxTokens();
                for (Token tk = ListTools.gridList.GetFirstTerm().next; tk != null && !Error.IsError(); tk = tk.next)
                {
                    if (bw.CancellationPending) break;
                    if (alternateTermMode && (tk.flags & TokenFlagSet.Display) == 0) continue;
                    CalcTerm(tk);
                }
            }
            catch (Exception ex)
            {
                if (!bw.CancellationPending) Error.UseErrorTextPos(ex.Message);
            }
            NumberTools.newDimension = false;
            if (bw.CancellationPending)
            {
                Error.UseErrorPos(EN.e115);
                e.Cancel = true;
            }
        }

        // A variable term is calculated once; a term that uses it calculates it before, as
        // ProCalc.FindIdentifier does.
        private static void CalcTerm(Token tk)
        {
            Token t = tk;

            if (tk.id != SymbolIdent.Variable || tk.typeFlag != 0 || tk.subList == null) return;

            NumberTools.newDimension = (tk.flags & TokenFlagSet.AddDimension) != 0;
            tk.flags |= TokenFlagSet.Bussy;
            Global.mathEngine.Calc(ListTools.gridList, tk.subList, ref t, false);
            tk.flags &= ~TokenFlagSet.Bussy;
        }

        // The terms of the sliders and microphones take the value of their box.
        private static void ReadBoxTokens()
        {
            for (Box b = Global.boxList; b != null; b = b.next)
            {
                if (b.boxType == BoxType.Slider)
                {
                    SliderBox sb = (SliderBox)b;
                    Token r;

                    if (sb.token == null || sb.referenceName == null) continue;
                    r = ListTools.gridList.SearchToken(sb.referenceName);
                    if (r == null) continue;
                    CalcTerm(r);
                    sb.ResizeTrackRange(r);
                    if ((r.typeFlag & NumTypeFlagSet.List) != 0 && r.list.Length > 0)
                    {
                        CoolTrackBar tb = sb.trackBar;
                        int v = (int)tb.Invoke(new Func<int>(() => tb.Value));

                        if (tb.select && tb.selEnd > tb.selStart)
                        {
                            // the selected part of the list
                            int n = Math.Min(tb.selEnd, r.list.Length - 1) - tb.selStart + 1;
                            sb.token.CreateList(n);
                            for (int i = 0; i < n; i++)
                                sb.token.list[i].Read(r.list[tb.selStart + i]);
                        }
                        else
                        {
                            sb.token.Read(r.list[Math.Min(v, r.list.Length - 1)]);
                        }
                    }
                    else
                    {
                        sb.token.Read((Number)r);
                    }
                }
                else if (b.boxType == BoxType.Microphone)
                {
                    MicrophoneBox mb = (MicrophoneBox)b;

                    if (mb.token != null && mb.number != null)
                        mb.token.Read(mb.number);
                }
            }
        }

        private static void CalculateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bgWorker = null;
            if (e.Error != null)
                Error.UseErrorTextPos(e.Error.Message);

            if (!Error.IsError())
            {
                Display display = new Display();
                display.ShowResultList();
            }
            Global.mathEngine = null;
            Global.calculatorBussy = false;

            if (Error.IsError())
                ShowError();
            else
            {
                Global.window.ResetFocus();
                if (Warning.IsMessage)
                    MainWindow.statusText = Warning.text;
            }
            Global.mainForm.RefreshBoxList();
        }

        private static void ShowError()
        {
            if (Error.IsError() && !Mode.autoCalcActiv)
            {
                MainWindow.statusText = Error.GetErrorMsg() + "\r";
                System.Console.Beep();
                Error.ShowErrorPosition();
            }
        }
    }
}
