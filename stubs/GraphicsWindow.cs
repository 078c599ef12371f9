// Stand-in for the Small Basic runtime library's graphics window and its buttons, drawn with
// Windows Forms: text is a label, a button a button. Only the members that src/ calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.SmallBasic.Library
{
  public static class GraphicsWindow
  {
    private static Form window;
    private static Color brush = Color.SlateBlue;
    private static float fontSize = 12;
    private static string lastKey = "";

    internal static Form Window
    {
      get
      {
        if (window == null || window.IsDisposed)
        {
          window = new KeyWindow();
          window.BackColor = Color.White;
          window.FormBorderStyle = FormBorderStyle.FixedSingle;
        }
        return window;
      }
    }

    internal static Font Font
    {
      get { return new Font(FontFamily.GenericSansSerif, fontSize, GraphicsUnit.Pixel); }
    }

    public static Primitive Title
    {
      set { Window.Text = value.Text; }
    }

    public static Primitive Width
    {
      set { Window.ClientSize = new Size(Pixels(value), Window.ClientSize.Height); }
    }

    public static Primitive Height
    {
      set { Window.ClientSize = new Size(Window.ClientSize.Width, Pixels(value)); }
    }

    // A colour name, for the text drawn next.
    public static Primitive BrushColor
    {
      set { brush = Color.FromName(value.Text); }
    }

    // For the text and buttons added next.
    public static Primitive FontSize
    {
      set { fontSize = (float)value.Number; }
    }

    // The name of the last key pressed in the window, even while a button has the focus.
    public static Primitive LastKey
    {
      get { return lastKey; }
    }

    public static void Show()
    {
      Window.Show();
    }

    // Removes all text and buttons.
    public static void Clear()
    {
      Window.Controls.Clear();
      Window.Focus();
    }

    // Text kept within width, wrapped onto more lines where it is longer.
    public static void DrawBoundText(Primitive x, Primitive y, Primitive width, Primitive text)
    {
      Label label = new Label();
      label.Font = Font;
      label.ForeColor = brush;
      label.Text = text.Text;
      label.Location = new Point(Pixels(x), Pixels(y));
      label.Size = new Size(Pixels(width), TextRenderer.MeasureText(text.Text, label.Font, new Size(Pixels(width), 0), TextFormatFlags.WordBreak).Height);
      Window.Controls.Add(label);
    }

    internal static int Pixels(Primitive value)
    {
      return (int)Math.Round(value.Number);
    }

    private class KeyWindow : Form
    {
      // Takes every key before a focused button can, so that a key never clicks a button.
      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
        lastKey = (keyData & Keys.KeyCode).ToString();
        return true;
      }
    }
  }

  public static class Controls
  {
    private static int buttons;
    private static string lastClickedButton = "";

    public static event SmallBasicCallback ButtonClicked;

    public static Primitive LastClickedButton
    {
      get { return lastClickedButton; }
    }

    // Returns a new name that is never given again, even after GraphicsWindow.Clear.
    public static Primitive AddButton(Primitive caption, Primitive left, Primitive top)
    {
      Button button = new Button();
      button.Name = "Button" + ++buttons;
      button.Text = caption.Text;
      button.Font = GraphicsWindow.Font;
      button.AutoSize = true;
      button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      button.BackColor = SystemColors.Control;
      button.Location = new Point(GraphicsWindow.Pixels(left), GraphicsWindow.Pixels(top));
      button.Click += delegate
      {
        lastClickedButton = button.Name;
        if (ButtonClicked != null)
        {
          ButtonClicked();
        }
      };
      GraphicsWindow.Window.Controls.Add(button);
      return button.Name;
    }

    public static void SetSize(Primitive name, Primitive width, Primitive height)
    {
      Control button = GraphicsWindow.Window.Controls[name.Text];
      button.AutoSize = false;
      button.Size = new Size(GraphicsWindow.Pixels(width), GraphicsWindow.Pixels(height));
    }
  }
}
