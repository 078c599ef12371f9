// Stand-in for the LitDev extension's LDProcess: only the member that src/ calls.
using Microsoft.SmallBasic.Library;

namespace LitDev
{
  public static class LDProcess
  {
    // Starts the file at path with directory as its working directory, and does not wait.
    public static void Start(Primitive path, Primitive directory)
    {
      System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo(path.Text);
      start.WorkingDirectory = directory.Text;
      start.UseShellExecute = false;
      System.Diagnostics.Process.Start(start);
    }
  }
}
