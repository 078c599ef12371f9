// Stand-in for the Small Basic runtime library's program, text and file members that src/ calls.
// GraphicsWindow.cs holds the window.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.SmallBasic.Library
{
  public delegate void SmallBasicCallback();

  public static class TextWindow
  {
    // This program shows no text window, so there is nothing to wait for.
    public static void PauseIfVisible()
    {
    }
  }

  public static class Program
  {
    // The folder of the running program, no trailing slash.
    public static Primitive Directory
    {
      get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); }
    }
  }

  public static class Text
  {
    // 1-based; 0 when absent.
    public static Primitive GetIndexOf(Primitive text, Primitive subText)
    {
      return text.Text.IndexOf(subText.Text, StringComparison.Ordinal) + 1;
    }

    // Out-of-range starts or lengths give the part that exists, or "".
    public static Primitive GetSubText(Primitive text, Primitive start, Primitive length)
    {
      int from = (int)start.Number - 1;
      int count = Math.Min((int)length.Number, text.Text.Length - from);
      if (from < 0 || count <= 0)
      {
        return "";
      }
      return text.Text.Substring(from, count);
    }

    public static Primitive GetSubTextToEnd(Primitive text, Primitive start)
    {
      return GetSubText(text, start, text.Text.Length);
    }

    public static Primitive GetLength(Primitive text)
    {
      return text.Text.Length;
    }

    public static Primitive GetCharacter(Primitive code)
    {
      return ((char)code.Number).ToString();
    }

    public static Primitive ConvertToLowerCase(Primitive text)
    {
      return text.Text.ToLower(CultureInfo.InvariantCulture);
    }
  }

  public static class File
  {
    private static string[] Lines(Primitive path)
    {
      return System.IO.File.Exists(path.Text) ? System.IO.File.ReadAllLines(path.Text) : new string[0];
    }

    // Line n, or "" when the file or the line is missing.
    public static Primitive ReadLine(Primitive path, Primitive lineNumber)
    {
      string[] lines = Lines(path);
      int n = (int)lineNumber.Number;
      return n >= 1 && n <= lines.Length ? lines[n - 1] : "";
    }

    // Replaces line n, or adds the line at the end when the file is shorter; the other lines stay.
    public static void WriteLine(Primitive path, Primitive lineNumber, Primitive contents)
    {
      List<string> lines = new List<string>(Lines(path));
      int n = (int)lineNumber.Number;
      if (n >= 1 && n <= lines.Count)
      {
        lines[n - 1] = contents.Text;
      }
      else
      {
        lines.Add(contents.Text);
      }
      System.IO.File.WriteAllLines(path.Text, lines);
    }
  }
}

namespace Microsoft.SmallBasic.Library.Internal
{
  public static class SmallBasicApplication
  {
    public static void BeginProgram()
    {
    }

    // Keeps the program running until the graphics window is closed.
    public static void EndProgram()
    {
      if (GraphicsWindow.Window.Visible)
      {
        System.Windows.Forms.Application.Run(GraphicsWindow.Window);
      }
    }
  }
}
