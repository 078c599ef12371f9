/// <summary>
/// Runs the Small Basic program's _Main on a single-threaded apartment thread.
/// </summary>
internal static class _Start
{
  [System.STAThread]
  private static void Main()
  {
    _SmallBasicProgram._Main();
  }
}
