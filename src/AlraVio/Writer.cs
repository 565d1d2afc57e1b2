/*
 * Draws text for a MathBox with GDI+ and loads tool-tip strings from XML. Writer keeps a Graphics,
 * a brush and a current font. Its color, style and size setters and the UseSymbol and UseAnsi
 * methods replace the brush or font and dispose the old one, and TextOut draws with whatever is
 * current at that moment. Only the MathWriter constructor sets aFont, by cloning the MathBox font,
 * and the font-changing members read the name, size or style from that font. XmlToolTips uses
 * reflection to copy each XML element's text into the ToolTips public field of the same name, and
 * writes every string field of ToolTips out as a default file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace AlraVio {

//-------------------------------------------------------------------------
  public class Writer : IDisposable {
    protected Brush       brush;
    protected Graphics    graphics;
    protected MathBox     mb;
    protected Font        symbolFont;
    protected Font        aFont;
    protected float       fontSize;

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The internal component is disposed only on the first call made with disposing true;
		/// brush and aFont are disposed outside that check.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if(!this.disposed) {
				if (disposing) {
          component.Dispose();
        }
        disposed = true;
      }
      if (brush != null) brush.Dispose();
			if (aFont != null) aFont.Dispose();
    }

    public Color  color { get{return fontColor;}
                          set{fontColor = value;
                              if (brush != null) brush.Dispose();
                              // A new SolidBrush is created for each colour, and the previous one
                              // is disposed first.
                              brush = new SolidBrush(value);
                             }
                        }

    public FontStyle style
                        { get{return fontStyle;}          
                          set{fontStyle = value;
                              Font oldFont = aFont;
                              // System.Drawing fonts cannot be changed in place, so each change
                              // builds a new Font from the old one's name and size and then
                              // disposes the old one.
                              aFont = new Font(oldFont.Name, oldFont.Size, fontStyle);
                              oldFont.Dispose();
                             }
                        }

    public float  size  { get{return fontSize;}
                          set{fontSize = value;
                              Font oldFont = aFont;
                              aFont = new Font(oldFont.Name, fontSize, oldFont.Style);
                              oldFont.Dispose();
                             }
                        }

    public  void UseSymbol() {
      Font oldFont = aFont;
      // Switches to the font named by Global.mathSymbolFontName but keeps size and style; UseAnsi
      // switches back to the MathBox font family.
      aFont = new Font(Global.mathSymbolFontName, fontSize, oldFont.Style);
      oldFont.Dispose();
    }

    public  void UseAnsi() {
      Font oldFont = aFont;
      aFont = new Font(mb.mbFont.FontFamily, fontSize, oldFont.Style);
      oldFont.Dispose();
    }

    /// <summary>
    /// Write-only, so one Writer can be pointed at another Graphics.
    /// </summary>
    public Graphics graph { set{graphics = value;} }

    private Color fontColor = Color.Black;
    private FontStyle fontStyle = FontStyle.Regular;
    private System.ComponentModel.Component component = new System.ComponentModel.Component();
    private bool disposed = false;

//--------------------------

    public Writer() {
    }

//--------------------------

    public Writer(Graphics graph) {
      graphics = graph;
      brush = new SolidBrush(Color.Black);
    }

//--------------------------

    public void TextOut(string text, int x, int y) {
      // Draws at the given point with the current font and brush; graphics and aFont must already
      // be set.
      graphics.DrawString(text, aFont, brush, x, y);
    }
  }

//-------------------------------------------------------------------------
  public class MathWriter : Writer {


//--------------------------

    public MathWriter (Graphics graph, MathBox mb) {
      graphics = graph;
      brush = new SolidBrush(Color.Black);

      this.mb = mb;
      fontSize = this.mb.fontSize;
      // The font is cloned so the writer can dispose its own font without disposing the MathBox's
      // font.
      aFont = this.mb.mbFont.Clone() as Font;
    }
  }
 
//-------------------------------------------------------------------------
  public static class XmlToolTips {
    public static string ToolTipPath = "Tools/Tips/";
    public static string defaultFile = "default";

    public static void ReadToolTips(string fileName) {
      string nodeName = "";
      string file     = fileName + ".xml";
      // The stream is opened before the try, so a missing file throws without reaching the
      // finally, and the finally closes only a stream that was opened.
      System.IO.FileStream fs = new System.IO.FileStream(ToolTipPath + "\\" + file, System.IO.FileMode.Open);
      try {
      // InitToolTipsEng runs first, so any field the file leaves out keeps the value that call
      // sets.
      ToolTips.InitToolTipsEng();
      System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(fs);
      // With XmlResolver set to null, external resources such as a DTD are not fetched.
      reader.XmlResolver = null;
      for(int step=0; reader.Read(); step++) {
        switch (reader.NodeType) {
          // Only the most recently opened element name is kept, so each text node goes to the
          // innermost element opened before it; text that follows a nested element's end is still
          // assigned to that nested name.
          case System.Xml.XmlNodeType.Element : nodeName = reader.Name;
                                                break;
          case System.Xml.XmlNodeType.Text    : UpdateData(nodeName, reader.Value);
                                                break;
          case System.Xml.XmlNodeType.EndElement : break;
        }
      }
      reader.Close();
      } finally {
        fs.Close();
      }
    }

//--------------------------

    public static void UpdateData(string name, string text) {
      if(name == "Group") return;  // faulty use of Xml
      // Names with no matching public ToolTips field are ignored.
      System.Reflection.FieldInfo field = typeof(ToolTips).GetField(name);
      if(field != null) {
        field.SetValue(name, text);
      }
    }

//--------------------------

    public static void WriteDefaultFile() {
      if(!System.IO.Directory.Exists(ToolTipPath)) {
        System.IO.Directory.CreateDirectory(ToolTipPath);
      }

      System.Xml.XmlWriter writer = new System.Xml.XmlTextWriter(ToolTipPath + defaultFile + ".xml", null);
      writer.WriteStartDocument();
      writer.WriteWhitespace("\n");
      // The root element "Default" in namespace "English" holds one child element per string
      // field.
      writer.WriteStartElement("Default", "English");

      System.Reflection.FieldInfo[] fields = typeof(ToolTips).GetFields();
      foreach(System.Reflection.FieldInfo field in fields) {
        // Only string fields are written, each as an element named after the field and holding its
        // current value.
        if(field.FieldType.Name == "String") {
          System.Reflection.FieldInfo definition = typeof(ToolTips).GetField(field.Name);
          writer.WriteWhitespace("\n    ");
          writer.WriteElementString(field.Name, (string)definition.GetValue(field.Name));
        }
      }
      writer.WriteWhitespace("\n");
      writer.WriteEndElement();
      writer.WriteWhitespace("\n");
      writer.WriteEndDocument();
      writer.Close();
    }
  }
}
