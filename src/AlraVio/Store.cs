/*
 * Saves and loads a whole worksheet as a chain of blocks. SaveFile writes optional demo, colour
 * and local-format blocks first. Then come the boxes of the ten saved types, oldest first: an
 * image box is preceded by its image-data block, and a math box with preferred units is followed
 * by a units block. The page-lock block comes last. LoadFile reads blocks until the stream ends
 * and applies the non-box blocks at once. It builds each box and collects deferred links, which
 * run only after every box exists, because a saved index may point to a box read later. Writer and
 * reader must handle each field in the same order and with the same type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;

namespace AlraVio
{
    // Worksheet file: a sequence of blocks, each a FileHeader (bt as Int16, blockLength, versionKey)
    // followed by blockLength bytes of data. Boxes are written oldest first, so that AddBox rebuilds
    // Global.boxList in the same order; a box refers to another box by its place in that order.
    public static class Store
    {
        /// <summary>
        /// When this or Global.IsDemoFile is set, the file starts with a DemoFile block.
        /// </summary>
        public static bool SaveAsDemo = false;

        /// <summary>
        /// Written into every header; LoadFile reads it but nothing there depends on its value.
        /// </summary>
        private const int versionKey = 1;

        public static void SaveFile(Stream stream)
        {
            BinaryWriter w = new BinaryWriter(stream);
            MemoryStream ms;
            BinaryWriter d;

            // The DemoFile block carries no data, only a header with length 0.
            if (SaveAsDemo || Global.IsDemoFile)
                WriteBlock(w, BoxType.DemoFile, new MemoryStream());

            // Written as a count followed by that many ints, which is the layout LoadFile reads
            // back.
            if (MainWindow.customLabelColors != null)
            {
                ms = new MemoryStream();
                d = new BinaryWriter(ms);
                d.Write(MainWindow.customLabelColors.Length);
                foreach (int c in MainWindow.customLabelColors)
                    d.Write(c);
                WriteBlock(w, BoxType.CustomLabelColors, ms);
            }

            // Only the "Local" list is saved. The ten fields per node are written in the order of
            // AddFormat's parameters in LoadFile.
            List<FormatNode> fl = FormatList.GetItemsList("Local");
            if (fl.Count > 0)
            {
                ms = new MemoryStream();
                d = new BinaryWriter(ms);
                d.Write(fl.Count);
                foreach (FormatNode fn in fl)
                {
                    d.Write(fn.nodeName);
                    d.Write(fn.text);
                    d.Write(fn.Enabled);
                    d.Write((int)fn.mode);
                    d.Write((int)fn.subMode);
                    d.Write(fn.places);
                    d.Write(fn.unitName);
                    d.Write(fn.format);
                    d.Write((int)fn.prefixStart);
                    d.Write((int)fn.prefixEnd);
                }
                WriteBlock(w, BoxType.Format, ms);
            }

            List<Box> boxes = new List<Box>();
            for (Box b = Global.boxList; b != null; b = b.next)
            {
                // Only these ten types are saved; any other box in boxList is left out of the file
                // and out of the index numbering.
                switch (b.boxType)
                {
                    case BoxType.Math:
                    case BoxType.Edit:
                    case BoxType.Image:
                    case BoxType.Chart:
                    case BoxType.Program:
                    case BoxType.Label:
                    case BoxType.Slider:
                    case BoxType.DBTable:
                    case BoxType.Microphone:
                    case BoxType.Scope:
                        // Inserting at the front reverses the newest-first boxList, so index 0 is
                        // the oldest box and indexes match the order LoadFile adds boxes.
                        boxes.Insert(0, b);
                        break;
                }
            }

            foreach (Box b in boxes)
            {
                // The image goes in its own block right before its box block; LoadFile keeps it
                // and hands it to the next Image box.
                if (b.boxType == BoxType.Image)
                {
                    ms = new MemoryStream();
                    (b as ImageBox).originalBitmap.Save(ms, ImageFormat.Png);
                    WriteBlock(w, BoxType.ImageData, ms);
                }

                ms = new MemoryStream();
                d = new BinaryWriter(ms);
                // IndexOf gives -1 when the parent is not a saved box, for instance the main
                // panel, and -1 marks a top-level box.
                int parent = boxes.IndexOf(b.Parent as Box);
                d.Write(parent);
                d.Write(b.IsDocked);
                // Top-level boxes keep their sheet position, nested ones their place inside the
                // parent; PlaceBox on load uses the same split.
                if (parent < 0)
                {
                    d.Write(b.absolutX);
                    d.Write(b.absolutY);
                }
                else
                {
                    d.Write(b.left);
                    d.Write(b.top);
                }
                d.Write(b.width);
                d.Write(b.height);

                // Scope has no case here, so a scope block holds only the common fields above.
                switch (b.boxType)
                {
                    case BoxType.Math:
                        WriteMathBox(d, b as MathBox);
                        break;
                    case BoxType.Edit:
                        d.Write((b as EditBox).edit.Rtf);
                        break;
                    case BoxType.Image:
                        d.Write((b as ImageBox).IsOriginalSize);
                        break;
                    case BoxType.Chart:
                        WriteChartBox(d, b as ChartBox, boxes);
                        break;
                    case BoxType.Program:
                        d.Write((b as ProgramBox).ed.Text);
                        break;
                    case BoxType.Label:
                        WriteLabelBox(d, b as LabelBox, boxes);
                        break;
                    case BoxType.Slider:
                        SliderBox sb = b as SliderBox;
                        d.Write(sb.sliderName);
                        d.Write(sb.IsAutoCalc);
                        d.Write(sb.trackBar.Minimum);
                        d.Write(sb.trackBar.Maximum);
                        d.Write(sb.trackBar.TickFrequency);
                        d.Write(sb.trackBar.Value);
                        d.Write(sb.trackBar.select);
                        d.Write(sb.trackBar.selStart);
                        d.Write(sb.trackBar.selEnd);
                        WriteTChars(d, sb.referenceName);
                        // Index of the referenced box in save order, or -1 when there is none or
                        // it is not among the saved boxes.
                        d.Write(boxes.IndexOf(sb.referenceBox));
                        break;
                    case BoxType.DBTable:
                        WriteTableBox(d, b as DBTableBox);
                        break;
                    case BoxType.Microphone:
                        d.Write((b as MicrophoneBox).MicrophoneName);
                        d.Write((b as MicrophoneBox).textBox.Text);
                        break;
                }
                WriteBlock(w, b.boxType, ms);

                // The units follow their math box as a separate block, so on load they attach to
                // the math box read last.
                if (b.boxType == BoxType.Math && (b as MathBox).PreferUnit != null)
                {
                    ms = new MemoryStream();
                    d = new BinaryWriter(ms);
                    // Units form a linked list, so a first pass counts them to put the count ahead
                    // of the items.
                    int n = 0;
                    for (Unit u = (b as MathBox).PreferUnit; u != null; u = u.next)
                        n++;
                    d.Write(n);
                    for (Unit u = (b as MathBox).PreferUnit; u != null; u = u.next)
                    {
                        d.Write((int)u.type);
                        d.Write((int)u.group);
                        d.Write(u.exponent);
                        d.Write(u.expoRange);
                        d.Write((int)u.operatorId);
                        d.Write(u.baseValue);
                        d.Write(u.name);
                        d.Write(u.symbol);
                    }
                    WriteBlock(w, BoxType.Unit, ms);
                }
            }

            ms = new MemoryStream();
            d = new BinaryWriter(ms);
            // Written as the final block, after all boxes.
            d.Write(Global.IsPageLocked);
            WriteBlock(w, BoxType.PageLock, ms);
            // The writer is flushed but not disposed, so the caller's stream stays open.
            w.Flush();
        }
//=====================================================================

        public static void LoadFile(Stream stream)
        {
            BinaryReader r = new BinaryReader(stream);
            List<Box> boxes = new List<Box>();
            List<Action> links = new List<Action>();
            Image image = null;
            MathBox lastMathBox = null;
            bool pageLock = false;

            // The lock stays off while boxes are created and is set from the PageLock block only
            // after all links run; a file without that block ends unlocked.
            Global.IsPageLocked = false;
            // Local formats are cleared so that those read from the file replace them rather than
            // add to them.
            FormatList.ClearFormatList("Local");

            while (stream.Position < stream.Length)
            {
                FileHeader h;
                h.bt = (BoxType)r.ReadInt16();
                h.blockLength = r.ReadInt64();
                h.versionKey = r.ReadInt32();
                // Each block is read whole into its own reader. A body parsed short or with extra
                // fields therefore cannot shift the next header, because the outer reader always
                // moves on by blockLength bytes.
                byte[] data = r.ReadBytes((int)h.blockLength);
                BinaryReader d = new BinaryReader(new MemoryStream(data));

                switch (h.bt)
                {
                    case BoxType.DemoFile:
                        if (!Global.IsDemoFile)
                            Global.IsDemoFile = true;
                        // continue skips the common box fields below, which only box blocks carry.
                        continue;
                    case BoxType.CustomLabelColors:
                        int[] colors = new int[d.ReadInt32()];
                        for (int i = 0; i < colors.Length; i++)
                            colors[i] = d.ReadInt32();
                        MainWindow.customLabelColors = colors;
                        continue;
                    case BoxType.Format:
                        int cnt = d.ReadInt32();
                        for (int i = 0; i < cnt; i++)
                        {
                            // C# evaluates arguments left to right, so the ten reads happen in the
                            // order SaveFile wrote the fields.
                            FormatList.AddFormat("Local", d.ReadString(), d.ReadString(), d.ReadBoolean(),
                                                 (DisplayMode)d.ReadInt32(), (DisplaySubMode)d.ReadInt32(), d.ReadInt32(),
                                                 d.ReadString(), d.ReadString(), (Prefix)d.ReadInt32(), (Prefix)d.ReadInt32());
                        }
                        continue;
                    case BoxType.ImageData:
                        // Held until the next Image box block, which takes it and clears it.
                        image = Image.FromStream(new MemoryStream(data));
                        continue;
                    case BoxType.Unit:
                        // Relies on a math box block having come earlier; SaveFile writes a units
                        // block only directly after its math box.
                        lastMathBox.PreferUnit = ReadUnit(d);
                        continue;
                    case BoxType.PageLock:
                        pageLock = d.ReadBoolean();
                        continue;
                }

                // Common fields of every box block, in the order SaveFile wrote them.
                int parent = d.ReadInt32();
                bool docked = d.ReadBoolean();
                // x and y are sheet coordinates for a top-level box and parent-relative ones for a
                // nested box.
                int x = d.ReadInt32();
                int y = d.ReadInt32();
                int width = d.ReadInt32();
                int height = d.ReadInt32();
                Box box = null;

                switch (h.bt)
                {
                    case BoxType.Math:
                        // Created at 0, 0 and placed by PlaceBox; the width and height read above
                        // are not applied, and the size comes from SetSize at the end of
                        // ReadMathBox.
                        MathBox mb = new MathBox(0, 0);
                        mb.AddBox();
                        PlaceBox(mb, parent, docked, x, y, boxes, links);
                        ReadMathBox(d, mb);
                        // Remembered so that a following Unit block can attach its list here.
                        lastMathBox = mb;
                        box = mb;
                        break;
                    case BoxType.Edit:
                        EditBox eb = new EditBox(x, y, Global.mainPanel);
                        eb.width = width;
                        eb.height = height;
                        eb.AddBox();
                        PlaceBox(eb, parent, docked, x, y, boxes, links);
                        eb.edit.Rtf = d.ReadString();
                        eb.Show();
                        box = eb;
                        break;
                    case BoxType.Image:
                        // Takes the image from the preceding ImageData block; without such a
                        // block, image is null here.
                        ImageBox ib = new ImageBox(image, Global.mainPanel);
                        ib.AddBox();
                        PlaceBox(ib, parent, docked, x, y, boxes, links);
                        // false means the box had been resized: the saved size is applied without
                        // keeping the ratio. true keeps the original size and ratio.
                        if (!d.ReadBoolean())
                        {
                            ib.width = width;
                            ib.height = height;
                            ib.IsOriginalSize = false;
                            ib.IsMaintainRatio = false;
                            ib.SetNewSize();
                        }
                        else
                        {
                            ib.IsMaintainRatio = true;
                            ib.IsOriginalSize = true;
                        }
                        ib.BringToFront();
                        // Cleared so that a later Image box cannot reuse this picture.
                        image = null;
                        box = ib;
                        break;
                    case BoxType.Chart:
                        ChartBox cb = new ChartBox(new Point(x, y), Global.mainPanel);
                        cb.width = width;
                        cb.height = height;
                        cb.AddBox();
                        PlaceBox(cb, parent, docked, x, y, boxes, links);
                        ReadChartBox(d, cb, boxes, links);
                        cb.Show();
                        box = cb;
                        break;
                    case BoxType.Program:
                        ProgramBox pb = new ProgramBox(x, y, Global.mainPanel);
                        pb.width = width;
                        pb.height = height;
                        pb.AddBox();
                        PlaceBox(pb, parent, docked, x, y, boxes, links);
                        pb.ed.Text = d.ReadString();
                        pb.Show();
                        box = pb;
                        break;
                    case BoxType.Label:
                        // Labels skip PlaceBox and ignore the common x, y, width and height;
                        // ReadLabelBox sets their parent and place from their own fields.
                        LabelBox lb = new LabelBox();
                        lb.AddBox();
                        ReadLabelBox(d, lb, boxes, links);
                        box = lb;
                        break;
                    case BoxType.Slider:
                        SliderBox sb = new SliderBox(new Point(x, y), Global.mainPanel);
                        // Only the height is restored; the saved width is not applied to a slider.
                        sb.height = height;
                        sb.AddBox();
                        PlaceBox(sb, parent, docked, x, y, boxes, links);
                        // The fields are read in the order SaveFile wrote them, ending with the
                        // reference name and the box index.
                        sb.sliderName = d.ReadString();
                        sb.RefreshTitle();
                        sb.IsAutoCalc = d.ReadBoolean();
                        sb.trackBar.Minimum = d.ReadInt32();
                        sb.trackBar.Maximum = d.ReadInt32();
                        sb.trackBar.TickFrequency = d.ReadInt32();
                        sb.trackBar.Value = d.ReadInt32();
                        sb.trackBar.select = d.ReadBoolean();
                        sb.trackBar.selStart = d.ReadInt32();
                        sb.trackBar.selEnd = d.ReadInt32();
                        TChar[] name = ReadTChars(d);
                        int refIndex = d.ReadInt32();
                        // A slider saved without a reference name gets no link, so its reference
                        // index is read but not used.
                        if (name != null)
                            links.Add(() => sb.SetReferenceName(name, RefBox(boxes, refIndex)));
                        box = sb;
                        break;
                    case BoxType.DBTable:
                        DBTableBox db = new DBTableBox(x, y, Global.mainPanel);
                        db.width = width;
                        db.height = height;
                        db.AddBox();
                        PlaceBox(db, parent, docked, x, y, boxes, links);
                        ReadTableBox(d, db);
                        db.Show();
                        box = db;
                        break;
                    case BoxType.Microphone:
                        MicrophoneBox mc = new MicrophoneBox(x, y, Global.mainPanel);
                        mc.width = width;
                        mc.height = height;
                        mc.AddBox();
                        PlaceBox(mc, parent, docked, x, y, boxes, links);
                        mc.MicrophoneName = d.ReadString();
                        mc.textBox.Text = d.ReadString();
                        mc.Show();
                        box = mc;
                        break;
                    case BoxType.Scope:
                        // Scope blocks hold only the common fields, so nothing more is read.
                        ScopeBox sc = new ScopeBox(new Point(x, y));
                        sc.width = width;
                        sc.height = height;
                        sc.AddBox();
                        PlaceBox(sc, parent, docked, x, y, boxes, links);
                        box = sc;
                        break;
                }
                // A block type with no case adds null, which keeps the list growing by one per box
                // block so that later indexes still match.
                boxes.Add(box);
            }

            // Links run in the order they were added and only after every box exists, so each
            // saved index resolves to a built box.
            foreach (Action link in links)
                link();

            Global.IsPageLocked = pageLock;
        }
//=====================================================================

        private static void WriteBlock(BinaryWriter w, BoxType bt, MemoryStream data)
        {
            // Header layout: a 2-byte type, an 8-byte length and a 4-byte version key, followed by
            // the data; LoadFile reads the same sizes in the same order.
            FileHeader h;
            h.bt = bt;
            h.blockLength = data.Length;
            h.versionKey = versionKey;
            w.Write((short)h.bt);
            w.Write(h.blockLength);
            w.Write(h.versionKey);
            // ToArray copies the whole buffer, whatever the memory stream's current position.
            w.Write(data.ToArray());
        }

        // A box whose parent is the main panel keeps its place on the worksheet, not on the scrolled view;
        // a box inside another box (docked, or in the calculator box) goes there once all boxes exist.
        private static void PlaceBox(Box b, int parent, bool docked, int x, int y, List<Box> boxes, List<Action> links)
        {
            if (parent < 0)
            {
                // AutoScrollPosition is zero or negative, so adding it turns the sheet position
                // into a position in the current view. Example: a box saved at y=500 while the
                // panel is scrolled 400 down gets top 100.
                b.left = x + Global.mainPanel.AutoScrollPosition.X;
                b.top = y + Global.mainPanel.AutoScrollPosition.Y;
            }
            else
            {
                links.Add(() =>
                {
                    // The box is first taken out of the control it was added to, then put into its
                    // parent box, and only then given its parent-relative place and docked state.
                    b.Parent.Controls.Remove(b);
                    boxes[parent].Controls.Add(b);
                    b.left = x;
                    b.top = y;
                    b.IsDocked = docked;
                });
            }
        }

        private static MathBox RefBox(List<Box> boxes, int index)
        {
            // -1 means no reference; an index whose box is not a math box also gives null.
            if (index < 0) return null;
            return boxes[index] as MathBox;
        }

        private static void WriteTChars(BinaryWriter d, TChar[] tx)
        {
            if (tx == null)
            {
                // -1 marks a null array, distinct from an empty array written as 0; ReadTChars
                // turns -1 back into null.
                d.Write(-1);
                return;
            }
            d.Write(tx.Length);
            foreach (TChar c in tx)
            {
                // Each character takes 2 bytes for the char and 4 for its flags.
                d.Write((ushort)c.baseChar);
                d.Write((int)c.flags);
            }
        }

        private static TChar[] ReadTChars(BinaryReader d)
        {
            int n = d.ReadInt32();
            if (n < 0) return null;
            TChar[] tx = new TChar[n];
            for (int i = 0; i < n; i++)
            {
                tx[i].baseChar = (char)d.ReadUInt16();
                tx[i].flags = (CharFlagSet)d.ReadInt32();
            }
            return tx;
        }

        private static Font ReadFont(BinaryReader d)
        {
            string name = d.ReadString();
            float size = d.ReadSingle();
            // Only name, size and style are saved, so the font is rebuilt from those three and
            // keeps default values for everything else.
            return new Font(name, size, (FontStyle)d.ReadInt32());
        }

        private static void WriteFont(BinaryWriter d, Font f)
        {
            d.Write(f.Name);
            d.Write(f.Size);
            d.Write((int)f.Style);
        }
//=====================================================================

        // Cells: only those holding a character or a root; each is a RootInfoCase byte, the TChar
        // (baseChar, flags, col, row) and, with rootData, the RootInfo bytes.
        private static void WriteMathBox(BinaryWriter d, MathBox mb)
        {
            TextGrid tg = mb.textGrid;
            d.Write(mb.IsCalculatorBox);
            d.Write(tg.colCount);
            d.Write(tg.rowCount);
            d.Write(tg.actCol);
            d.Write(tg.actRow);
            d.Write(tg.usedCol);
            d.Write(tg.usedRow);
            d.Write(mb.ColWidth);
            d.Write(mb.RowHeight);
            d.Write(mb.fontName);
            d.Write(mb.fontSize);
            d.Write((int)mb.displayMode);
            d.Write((int)mb.displaySubMode);
            d.Write(mb.fixDigits);
            d.Write(mb.floatDigits);
            d.Write((int)mb.aPrefix);
            d.Write((int)mb.ePrefix);
            d.Write((int)mb.triMode);
            d.Write(mb.useResultBox);
            d.Write(mb.TableAxisVisible);
            d.Write(mb.FormatText);

            // Counted in a first pass because the count must come before the cells; both passes
            // use the same test for an empty cell.
            int n = 0;
            for (int col = 0; col < tg.colCount; col++)
                for (int row = 0; row < tg.rowCount; row++)
                    if (tg.textCell[col, row].long64 != 0 || tg.rootInfo[col, row].long64 != 0)
                        n++;
            d.Write(n);
            for (int col = 0; col < tg.colCount; col++)
            {
                for (int row = 0; row < tg.rowCount; row++)
                {
                    TChar c = tg.textCell[col, row];
                    RootInfo ri = tg.rootInfo[col, row];
                    // A cell is skipped only when both its character and its root info have long64
                    // equal to zero.
                    if (c.long64 == 0 && ri.long64 == 0) continue;

                    // The leading byte tells the reader whether root bytes follow the coordinates.
                    d.Write((byte)(ri.long64 != 0 ? RootInfoCase.rootData : 0));
                    d.Write((ushort)c.baseChar);
                    d.Write((int)c.flags);
                    d.Write(col);
                    d.Write(row);
                    if (ri.long64 != 0)
                    {
                        // The reader reads roTop, roBottom and rootBase with ReadInt16 and the
                        // rest as single bytes, so these fields must be written with exactly those
                        // sizes.
                        d.Write((byte)ri.level);
                        d.Write(ri.roTop);
                        d.Write(ri.roBottom);
                        d.Write(ri.rootBase);
                        d.Write((byte)ri.calcFlags);
                        d.Write((byte)ri.drawFlags);
                        d.Write((byte)ri.reserveFlags);
                        d.Write((byte)ri.extendFlags);
                    }
                }
            }
        }

        private static void ReadMathBox(BinaryReader d, MathBox mb)
        {
            TextGrid tg = mb.textGrid;
            mb.IsCalculatorBox = d.ReadBoolean();
            // A calculator box in the file becomes the global calculator box; if several were
            // saved, the last one read takes that place.
            if (mb.IsCalculatorBox)
                Global.calculatorBox = mb;
            tg.colCount = d.ReadInt32();
            tg.rowCount = d.ReadInt32();
            // The grid is sized and resized before any cell is stored, so each saved col and row
            // fits into it.
            tg.originalCols = tg.colCount;
            tg.originalRows = tg.rowCount;
            tg.ResizeGrid();
            // The active cell is held back and set only after all cells are filled.
            int actCol = d.ReadInt32();
            int actRow = d.ReadInt32();
            tg.usedCol = d.ReadInt32();
            tg.usedRow = d.ReadInt32();
            mb.ColWidth = d.ReadInt32();
            mb.RowHeight = d.ReadInt32();
            mb._fontName = d.ReadString();
            mb._fontSize = d.ReadSingle();
            // The font is rebuilt from the saved name and size only, with no style.
            mb.mbFont = new Font(mb._fontName, mb._fontSize);
            mb.SetDisplayModeDirect((DisplayMode)d.ReadInt32());
            mb.displaySubMode = (DisplaySubMode)d.ReadInt32();
            mb.SetFixFromCombo(d.ReadInt32());
            mb.SetFloatFromCombo(d.ReadInt32());
            mb.aPrefix = (Prefix)d.ReadInt32();
            mb.ePrefix = (Prefix)d.ReadInt32();
            mb.triMode = (TriMode)d.ReadInt32();
            mb.useResultBox = d.ReadBoolean();
            mb.TableAxisVisible = d.ReadBoolean();
            // The backing fields _fontName, _fontSize and _FormatText are set directly, while
            // SaveFile read fontName, fontSize and FormatText.
            mb._FormatText = d.ReadString();

            int n = d.ReadInt32();
            for (int i = 0; i < n; i++)
            {
                // Only the rootData bit of this byte is tested.
                RootInfoCase rc = (RootInfoCase)d.ReadByte();
                TChar c = new TChar();
                c.baseChar = (char)d.ReadUInt16();
                c.flags = (CharFlagSet)d.ReadInt32();
                int col = d.ReadInt32();
                int row = d.ReadInt32();
                // Each cell carries its own col and row, so the order of cells in the file does
                // not matter.
                tg.textCell[col, row] = c;
                if ((rc & RootInfoCase.rootData) != 0)
                {
                    RootInfo ri = new RootInfo();
                    ri.level = (DrawRootBits)d.ReadByte();
                    ri.roTop = d.ReadInt16();
                    ri.roBottom = d.ReadInt16();
                    ri.rootBase = d.ReadInt16();
                    ri.calcFlags = (CalcRootFlagSet)d.ReadByte();
                    ri.drawFlags = (DrawRootFlagSet)d.ReadByte();
                    ri.reserveFlags = (ExtendFlagSet)d.ReadByte();
                    ri.extendFlags = (ExtendFlagSet)d.ReadByte();
                    tg.rootInfo[col, row] = ri;
                }
            }
            // The active cell comes back as saved, after the grid and its cells are in place,
            // followed by SetSize.
            tg.actCol = actCol;
            tg.actRow = actRow;
            mb.SetSize();
        }

        private static Unit ReadUnit(BinaryReader d)
        {
            // Rebuilds the list in file order by appending after last; with zero units the result
            // is null.
            Unit first = null, last = null;
            int n = d.ReadInt32();
            for (int i = 0; i < n; i++)
            {
                Unit u = new Unit((UnitType)d.ReadInt32(), (UnitGroup)d.ReadInt32());
                u.exponent = d.ReadInt32();
                u.expoRange = d.ReadInt32();
                u.operatorId = (OpId)d.ReadInt32();
                u.baseValue = d.ReadDouble();
                u.name = d.ReadString();
                u.symbol = d.ReadString();
                if (last == null) first = u; else last.next = u;
                last = u;
            }
            return first;
        }
//=====================================================================

        private static void WriteChartBox(BinaryWriter d, ChartBox cb, List<Box> boxes)
        {
            // The fields must match ReadChartBox one for one; colours are stored as ARGB ints and
            // read back with Color.FromArgb.
            d.Write((int)cb.seriesType);
            d.Write(cb.enable3d);
            d.Write((int)cb.bgStyle);
            d.Write(cb.showLegende);
            d.Write((int)cb.legendDocking);
            d.Write(cb.legendBackColor.ToArgb());
            d.Write(cb.showAxis);
            d.Write(cb.crossingX);
            d.Write(cb.crossingY);
            d.Write(cb.X2Axis);
            d.Write(cb.Y2Axis);
            d.Write(cb.XSteps);
            d.Write(cb.YSteps);
            d.Write(cb.XReversed);
            d.Write(cb.YReversed);
            d.Write(cb.XLogarithmic);
            d.Write(cb.YLogarithmic);
            d.Write(cb.minXValue);
            d.Write(cb.showLabel);
            d.Write(cb.markerSize);
            // Each array is written with its length first so that the reader can size it.
            d.Write(cb.markerStyle.Length);
            foreach (MarkerStyle ms in cb.markerStyle)
                d.Write((int)ms);
            d.Write(cb.seriesColor.Length);
            foreach (Color c in cb.seriesColor)
                d.Write(c.ToArgb());
            d.Write(cb.seriesName.Length);
            foreach (string s in cb.seriesName)
                d.Write(s);
            WriteTChars(d, cb.referenceText);
            // -1 when the chart has no reference box or that box is not among the saved boxes.
            d.Write(boxes.IndexOf(cb.referenceBox));
            WriteTChars(d, cb.xAxisName);
            d.Write(boxes.IndexOf(cb.xAxisReferenzBox));
            d.Write(cb.title);
        }

        private static void ReadChartBox(BinaryReader d, ChartBox cb, List<Box> boxes, List<Action> links)
        {
            cb.seriesType = (SeriesChartType)d.ReadInt32();
            cb.enable3d = d.ReadBoolean();
            cb.bgStyle = (ChartBackgroundStyle)d.ReadInt32();
            cb.showLegende = d.ReadBoolean();
            cb.legendDocking = (Docking)d.ReadInt32();
            cb.legendBackColor = Color.FromArgb(d.ReadInt32());
            cb.showAxis = d.ReadBoolean();
            cb.crossingX = d.ReadDouble();
            cb.crossingY = d.ReadDouble();
            cb.X2Axis = d.ReadBoolean();
            cb.Y2Axis = d.ReadBoolean();
            cb.XSteps = d.ReadDouble();
            cb.YSteps = d.ReadDouble();
            cb.XReversed = d.ReadBoolean();
            cb.YReversed = d.ReadBoolean();
            cb.XLogarithmic = d.ReadBoolean();
            cb.YLogarithmic = d.ReadBoolean();
            cb.minXValue = d.ReadDouble();
            cb.showLabel = d.ReadBoolean();
            cb.markerSize = d.ReadInt32();
            cb.markerStyle = new MarkerStyle[d.ReadInt32()];
            for (int i = 0; i < cb.markerStyle.Length; i++)
                cb.markerStyle[i] = (MarkerStyle)d.ReadInt32();
            cb.seriesColor = new Color[d.ReadInt32()];
            for (int i = 0; i < cb.seriesColor.Length; i++)
                cb.seriesColor[i] = Color.FromArgb(d.ReadInt32());
            cb.seriesName = new string[d.ReadInt32()];
            for (int i = 0; i < cb.seriesName.Length; i++)
                cb.seriesName[i] = d.ReadString();
            cb.referenceText = ReadTChars(d);
            int refIndex = d.ReadInt32();
            cb.xAxisName = ReadTChars(d);
            int xRefIndex = d.ReadInt32();
            string title = d.ReadString();
            // An empty title leaves the chart's current title untouched.
            if (title != "")
                cb.SetTitle(title);
            // Both references are resolved later, since they may point to boxes read after this
            // chart.
            links.Add(() =>
            {
                cb.referenceBox = RefBox(boxes, refIndex);
                cb.xAxisReferenzBox = RefBox(boxes, xRefIndex);
            });
        }
//=====================================================================

        private static void WriteLabelBox(BinaryWriter d, LabelBox lb, List<Box> boxes)
        {
            // -1 for a label whose parent box is not among the saved boxes.
            d.Write(boxes.IndexOf(lb.parentBox));
            d.Write(lb.LabelLeft);
            d.Write(lb.LabelTop);
            d.Write(lb.Text);
            WriteFont(d, lb.Font);
            d.Write(lb.ForeColor.ToArgb());
            d.Write(lb.BackColor.ToArgb());
            d.Write(lb.IsTransparent);
            d.Write(lb.RotateAngle);
            WriteTChars(d, lb.reference);
            d.Write(lb.referenceText);
            d.Write(lb.symbol);
            d.Write(lb.infoText);
        }

        private static void ReadLabelBox(BinaryReader d, LabelBox lb, List<Box> boxes, List<Action> links)
        {
            // The label's position is kept aside and applied in the link, after the label has
            // moved into its parent's control.
            int parentIndex = d.ReadInt32();
            int labelLeft = d.ReadInt32();
            int labelTop = d.ReadInt32();
            lb.Text = d.ReadString();
            lb.Font = ReadFont(d);
            // defaultFont is a separate clone, so later changes to Font leave it unchanged.
            lb.defaultFont = (Font)lb.Font.Clone();
            lb.ForeColor = Color.FromArgb(d.ReadInt32());
            lb.BackColor = Color.FromArgb(d.ReadInt32());
            lb.IsTransparent = d.ReadBoolean();
            lb.RotateAngle = d.ReadDouble();
            lb.reference = ReadTChars(d);
            lb.referenceText = d.ReadString();
            lb.symbol = d.ReadBoolean();
            lb.infoText = d.ReadBoolean();
            links.Add(() =>
            {
                if (parentIndex >= 0)
                {
                    Box p = boxes[parentIndex];
                    // Only chart and image parents move the label into another control; any other
                    // parent is recorded in parentBox, and the label stays where it is.
                    if (p is ChartBox)
                        lb.Parent = (p as ChartBox).chart;
                    else if (p is ImageBox)
                        lb.Parent = (p as ImageBox).picture;
                    lb.parentBox = p;
                }
                lb.LabelLeft = labelLeft;
                lb.LabelTop = labelTop;
            });
        }
//=====================================================================

        private static void WriteTableBox(BinaryWriter d, DBTableBox db)
        {
            // Null paths are written as empty strings and so come back empty, not null.
            d.Write(db.pathName ?? "");
            d.Write(db.fileName ?? "");
            WriteTChars(d, db.tokenName);
            d.Write(db.IsColumnCounter);
            // Columns are saved by name only and every cell as text, so ReadTableBox rebuilds all
            // columns as string columns.
            d.Write(db.table.Columns.Count);
            foreach (System.Data.DataColumn c in db.table.Columns)
                d.Write(c.ColumnName);
            // Rows carry no length of their own; the reader takes the column count to split the
            // cells.
            d.Write(db.table.Rows.Count);
            foreach (System.Data.DataRow row in db.table.Rows)
                for (int i = 0; i < db.table.Columns.Count; i++)
                    d.Write(row[i].ToString());
        }

        private static void ReadTableBox(BinaryReader d, DBTableBox db)
        {
            db.pathName = d.ReadString();
            db.fileName = d.ReadString();
            (db.toolBar as DbTableToolBar).NameBlock.Text = db.fileName;
            db.tokenName = ReadTChars(d);
            db.IsColumnCounter = d.ReadBoolean();
            // Column names are read first, so each row's cells can be added with a matching
            // length.
            int cols = d.ReadInt32();
            for (int i = 0; i < cols; i++)
                db.table.Columns.Add(d.ReadString(), typeof(string));
            int rows = d.ReadInt32();
            for (int j = 0; j < rows; j++)
            {
                string[] cells = new string[cols];
                for (int i = 0; i < cols; i++)
                    cells[i] = d.ReadString();
                db.table.Rows.Add(cells);
            }
            // The grid is bound and shown only when the table has columns; with none, the view is
            // left unbound.
            if (cols > 0)
            {
                db.view.ItemsSource = db.table.DefaultView;
                db.view.HeadersVisibility = System.Windows.Controls.DataGridHeadersVisibility.All;
                db.host.Child = db.view;
            }
        }
    }
}
