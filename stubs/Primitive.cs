// Stand-in for the Small Basic runtime library's Primitive: a text that reads as a number where
// one is needed. Only the members that src/ calls.
using System.Globalization;

namespace Microsoft.SmallBasic.Library
{
  /// <summary>
  /// Holds every value as text and parses it as an invariant-culture double when arithmetic needs
  /// one; `+` adds only when both sides parse, and `==` matches texts exactly, giving "True" or
  /// "False".
  /// </summary>
  public struct Primitive
  {
    private readonly string text;

    private Primitive(string text)
    {
      this.text = text;
    }

    internal string Text
    {
      get { return text ?? ""; }
    }

    // An empty or non-numeric text counts as 0.
    internal double Number
    {
      get { double d; return TryNumber(out d) ? d : 0; }
    }

    private bool TryNumber(out double d)
    {
      return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
    }

    public static implicit operator Primitive(string text)
    {
      return new Primitive(text);
    }

    public static implicit operator Primitive(int number)
    {
      return new Primitive(number.ToString(CultureInfo.InvariantCulture));
    }

    public static implicit operator Primitive(double number)
    {
      return new Primitive(number.ToString(CultureInfo.InvariantCulture));
    }

    // Adds when both sides are numbers, else joins the texts.
    public static Primitive operator +(Primitive a, Primitive b)
    {
      double x, y;
      if (a.TryNumber(out x) && b.TryNumber(out y))
      {
        return x + y;
      }
      return a.Text + b.Text;
    }

    public static Primitive operator -(Primitive a, Primitive b)
    {
      return a.Number - b.Number;
    }

    public static Primitive operator *(Primitive a, Primitive b)
    {
      return a.Number * b.Number;
    }

    public static Primitive operator /(Primitive a, Primitive b)
    {
      return a.Number / b.Number;
    }

    public static Primitive operator ==(Primitive a, Primitive b)
    {
      return a.Text == b.Text ? "True" : "False";
    }

    public static Primitive operator !=(Primitive a, Primitive b)
    {
      return a.Text != b.Text ? "True" : "False";
    }

    public static bool ConvertToBoolean(Primitive p)
    {
      return p.Text == "True";
    }

    public override bool Equals(object other)
    {
      return other is Primitive && ((Primitive)other).Text == Text;
    }

    public override int GetHashCode()
    {
      return Text.GetHashCode();
    }

    public override string ToString()
    {
      return Text;
    }
  }
}
