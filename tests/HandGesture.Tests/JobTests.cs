/*
 * Drives the Hand gesture program end to end through its Windows Forms window. The constructor
 * deletes config.json and runapp.log, Start clears the program's static fields and runs _Main, Ui
 * runs every window read or click on the window's own thread, and Close ends the run. Every test
 * calls Start before any helper that touches Window, and a test may Close and Start again, as
 * OkSaves does.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Each test starts the program through _Main on a thread of its own, as the start does, then
// clicks the real buttons, presses keys in the window and reads back the window and config.json.
public class JobTests : IDisposable
{
  private static readonly string Folder = Microsoft.SmallBasic.Library.Program.Directory.ToString();
  private static readonly string Config = Path.Combine(Folder, "config.json");
  private Thread program;

  public JobTests()
  {
    // No test sees an earlier run's saved keys, and the Run test cannot pass on an old log.
    File.Delete(Config);
    File.Delete(Path.Combine(Folder, "runapp.log"));
  }

  public void Dispose()
  {
    Close();
  }

  // Each start begins from a new program's empty fields.
  private void Start()
  {
    // Static fields outlive a run within the test process, so without this a second Start would
    // show keys set before.
    foreach (System.Reflection.FieldInfo field in typeof(_SmallBasicProgram).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
    {
      field.SetValue(null, default(Microsoft.SmallBasic.Library.Primitive));
    }
    program = new Thread(_SmallBasicProgram._Main);
    // Windows Forms needs an STA thread, as [STAThread] gives Main.
    program.SetApartmentState(ApartmentState.STA);
    program.Start();
    // The window shows before its buttons are added.
    Assert.True(SpinWait.SpinUntil(() => Application.OpenForms.Count == 1 && Buttons.Contains("Settings"), 10000));
  }

  private void Close()
  {
    // Closing the window ends Application.Run in EndProgram, so _Main returns; the lambda returns
    // 0 only because Ui needs a result.
    Ui(() => { Window.Close(); return 0; });
    // Waits for _Main to return, so the next Start's check for exactly one open form holds.
    program.Join();
    // _Main hooks up the handler at every start.
    Microsoft.SmallBasic.Library.Controls.ButtonClicked -= _SmallBasicProgram.onbuttonclick;
  }

  private static Form Window
  {
    // Single throws when no window or more than one is open, so a helper used outside a run fails
    // at once.
    get { return Application.OpenForms.Cast<Form>().Single(); }
  }

  private static T Ui<T>(Func<T> read)
  {
    // Invoke blocks until read has run on the thread that owns the controls.
    return (T)Window.Invoke(read);
  }

  private static Label[] Labels
  {
    get { return Ui(() => Window.Controls.OfType<Label>().ToArray()); }
  }

  private static string[] Buttons
  {
    get { return Ui(() => Window.Controls.OfType<Button>().Select(b => b.Text).ToArray()); }
  }

  private static void Click(string caption, int index = 0)
  {
    // index counts among buttons with that caption in the order they were added, so in
    // SetShowsThePressedKeyInLowerCase index 1 sets Rows[1], the Left row.
    Ui(() => { Window.Controls.OfType<Button>().Where(b => b.Text == caption).ElementAt(index).PerformClick(); return 0; });
  }

  // A real key press, from outside the program, on the window under the pointer.
  private static void Press(string key, string name)
  {
    IntPtr handle = Ui(() => Window.Handle);
    // The pointer is moved inside the 600 by 400 client area first, so the key goes to this
    // window.
    System.Diagnostics.Process.Start("xdotool", "mousemove --window " + handle + " 590 390 key " + key).WaitForExit();
    // The key arrives later on the window thread, so this waits for KeyWindow to record its name,
    // such as "Space" for the space key.
    Assert.True(SpinWait.SpinUntil(() => Microsoft.SmallBasic.Library.GraphicsWindow.LastKey.ToString() == name, 5000));
  }

  private static string Row(string gesture)
  {
    // Keeps what follows "Left:", trimmed, so a key never set reads as "".
    return Labels.Single(l => l.Text.StartsWith(gesture + ":")).Text.Substring(gesture.Length + 1).Trim();
  }

  private static string[] Rows
  {
    get { return new[] { Row("Down"), Row("Left"), Row("Right"), Row("Up") }; }
  }

  // The 8-line layout that savesettings writes.
  private static string[] Layout(string down, string left, string right, string up)
  {
    // The last key line has no trailing comma, and each line must match exactly, as OkSaves
    // compares the whole file.
    return new[] { "{", "\"gesture_map\": {", "\"down\"       :\"" + down + "\",", "\"left\"       :\"" + left + "\",", "\"right\"      :\"" + right + "\",", "\"up\"         :\"" + up + "\"", "}", "}" };
  }

  [Fact]
  public void StartWithoutConfigShowsTheMainWindowAndEmptyKeys()
  {
    Start();
    Assert.Equal("Hand gesture recogination", Ui(() => Window.Text));
    Assert.Equal(new System.Drawing.Size(600, 400), Ui(() => Window.ClientSize));
    Assert.Equal(new[] { "Hand gesture recogination system" }, Labels.Select(l => l.Text));
    Assert.Equal(new[] { "Run", "Settings" }, Buttons);
    Click("Settings");
    Assert.Equal(new[] { "", "", "", "" }, Rows);
  }

  [Fact]
  public void RunStartsRunappInTheProgramFolder()
  {
    Start();
    Click("Run");
    string log = Path.Combine(Folder, "runapp.log");
    // runapp is started without waiting, so this waits for a complete first line.
    Assert.True(SpinWait.SpinUntil(() => File.Exists(log) && File.ReadAllText(log).Contains("\n"), 10000));
    Assert.Equal(Folder, File.ReadAllLines(log)[0]);
  }

  [Fact]
  public void SettingsShowsTheSavedKeysAndTheHintOnTheFirstVisit()
  {
    File.WriteAllLines(Config, Layout("a", "b", "c", "d"));
    Start();
    Click("Settings");
    Assert.Equal("Configure hand gestures", Labels[0].Text);
    Label hint = Labels.Single(l => l.Text == "Press key and click set");
    // The hint must fit on one line without being wrapped by DrawBoundText.
    Assert.True(hint.Width >= Ui(() => TextRenderer.MeasureText(hint.Text, hint.Font).Width));
    Assert.Equal(new[] { "a", "b", "c", "d" }, Rows);
    Assert.Equal(new[] { "Set", "Set", "Set", "Set", "   Ok   ", "Cancel" }, Buttons);
  }

  [Fact]
  public void SetShowsThePressedKeyInLowerCase()
  {
    Start();
    Click("Settings");
    Press("a", "A");
    Click("Set", 1);
    Press("space", "Space");
    Click("Set", 2);
    Assert.Equal(new[] { "", "a", "space", "" }, Rows);
  }

  [Fact]
  public void OkSavesTheKeysAndTheNextStartShowsThem()
  {
    Start();
    Click("Settings");
    Press("a", "A");
    Click("Set", 0);
    Press("Down", "Down");
    Click("Set", 3);
    Click("   Ok   ");
    Assert.Equal(new[] { "Run", "Settings" }, Buttons);
    // Set 0 fills Down and Set 3 fills Up, both kept in lower case.
    Assert.Equal(Layout("a", "", "", "down"), File.ReadAllLines(Config));
    Close();
    // Fields are cleared again, so these rows can only come from config.json.
    Start();
    Click("Settings");
    Assert.Equal(new[] { "a", "", "", "down" }, Rows);
  }

  [Fact]
  public void CancelDropsTheKeysSetSinceTheLastSave()
  {
    File.WriteAllLines(Config, Layout("a", "b", "c", "d"));
    Start();
    Click("Settings");
    Press("x", "X");
    Click("Set", 0);
    Click("Cancel");
    Assert.Equal(new[] { "Run", "Settings" }, Buttons);
    Click("Settings");
    Assert.Equal(new[] { "a", "b", "c", "d" }, Rows);
  }
}
