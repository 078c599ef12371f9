/*
 * A Small Basic graphics program that shows a start screen with Run and Settings buttons and lets
 * the user bind a keyboard key to each of four hand gestures (down, left, right, up), keeping the
 * bindings in config.json beside the program. _Main loads the bindings, draws the start screen and
 * routes every button click to onbuttonclick. That handler launches runapp.bat, switches to the
 * settings screen, records the last pressed key for one gesture, or leaves settings by saving or
 * reloading. All state lives in static fields: window size, button names and the four gesture
 * strings. savesettings writes fixed-column lines that loadsettings reads back by position, so the
 * two must change together.
 */
using System;
using Microsoft.SmallBasic.Library;

internal sealed class _SmallBasicProgram
{
  /// <summary>
  /// Full path of the bindings file, set once in _Main before loadsettings first reads it and
  /// reused by every later load and save.
  /// </summary>
  private static Microsoft.SmallBasic.Library.Primitive settings_file;
  /// <summary>
  /// Window width and height in pixels are set in drawmainwindow, and drawsettings lays out from
  /// them too, so it relies on the start screen having been drawn first, which _Main ensures.
  /// </summary>
  private static Microsoft.SmallBasic.Library.Primitive w;
  private static Microsoft.SmallBasic.Library.Primitive h;
  private static Microsoft.SmallBasic.Library.Primitive button_w;
  private static Microsoft.SmallBasic.Library.Primitive button_h;
  /// <summary>
  /// Each button_* field holds the control name returned by Controls.AddButton, which onbuttonclick
  /// compares against LastClickedButton to tell the buttons apart.
  /// </summary>
  private static Microsoft.SmallBasic.Library.Primitive button_run;
  private static Microsoft.SmallBasic.Library.Primitive button_setting;
  private static Microsoft.SmallBasic.Library.Primitive button_pressed;
  /// <summary>
  /// Until drawsettings first runs, the record, Ok and Cancel fields are empty, so a click on a
  /// start-screen button cannot match them.
  /// </summary>
  private static Microsoft.SmallBasic.Library.Primitive button_record_down;
  private static Microsoft.SmallBasic.Library.Primitive down_gesture;
  private static Microsoft.SmallBasic.Library.Primitive button_record_left;
  private static Microsoft.SmallBasic.Library.Primitive left_gesture;
  private static Microsoft.SmallBasic.Library.Primitive button_record_right;
  private static Microsoft.SmallBasic.Library.Primitive right_gesture;
  private static Microsoft.SmallBasic.Library.Primitive button_record_up;
  private static Microsoft.SmallBasic.Library.Primitive up_gesture;
  private static Microsoft.SmallBasic.Library.Primitive button_ok_settings;
  private static Microsoft.SmallBasic.Library.Primitive button_cancel_settings;
  private static Microsoft.SmallBasic.Library.Primitive lw;
  private static Microsoft.SmallBasic.Library.Primitive lh;
  /// <summary>
  /// This is the 1-based column where each gesture value starts in its file line; it is measured on
  /// the down line and reused for the other three.
  /// </summary>
  private static Microsoft.SmallBasic.Library.Primitive st_pos;
  /// <summary>
  /// Holds the double-quote character, which wraps every key and value in the saved text.
  /// </summary>
  private static Microsoft.SmallBasic.Library.Primitive quote;
  /// <summary>
  /// Settings are read before the click handler is attached, so the gesture fields already hold
  /// saved values if the user opens Settings.
  /// </summary>
  internal static void _Main()
  {
    Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.BeginProgram();
    // Program.Directory is the folder holding the program, so config.json is read and written next
    // to it, whatever the working directory is.
    _SmallBasicProgram.settings_file = Microsoft.SmallBasic.Library.Program.Directory + ((Primitive)@"/config.json");
    _SmallBasicProgram.loadsettings();
    _SmallBasicProgram.drawmainwindow();
    Microsoft.SmallBasic.Library.Controls.ButtonClicked += new Microsoft.SmallBasic.Library.SmallBasicCallback(_SmallBasicProgram.onbuttonclick);
    Microsoft.SmallBasic.Library.TextWindow.PauseIfVisible();
    Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.EndProgram();
  }
  internal static void drawmainwindow()
  {
    // Clear removes the settings screen's text and buttons when returning from Ok or Cancel,
    // before the start screen is redrawn.
    Microsoft.SmallBasic.Library.GraphicsWindow.Show();
    Microsoft.SmallBasic.Library.GraphicsWindow.Clear();
    Microsoft.SmallBasic.Library.GraphicsWindow.Title = (Primitive)(@"Hand gesture recogination");
    _SmallBasicProgram.w = (Primitive)(600);
    _SmallBasicProgram.h = (Primitive)(400);
    Microsoft.SmallBasic.Library.GraphicsWindow.Width = _SmallBasicProgram.w;
    Microsoft.SmallBasic.Library.GraphicsWindow.Height = _SmallBasicProgram.h;
    Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = (Primitive)(@"Blue");
    Microsoft.SmallBasic.Library.GraphicsWindow.FontSize = (Primitive)(30);
    Microsoft.SmallBasic.Library.GraphicsWindow.DrawBoundText((Primitive)(0), (Primitive)(0), _SmallBasicProgram.w, (Primitive)(@"Hand gesture recogination system"));
    _SmallBasicProgram.button_w = (Primitive)(200);
    _SmallBasicProgram.button_h = (Primitive)(40);
    Microsoft.SmallBasic.Library.GraphicsWindow.FontSize = (Primitive)(24);
    // Buttons are centred horizontally at x = 600/2 - 200/2 = 200. Run sits a third of the way
    // down (y ≈ 133.3) and Settings two thirds down (y ≈ 266.7).
    _SmallBasicProgram.button_run = Microsoft.SmallBasic.Library.Controls.AddButton((Primitive)(@"Run"), (_SmallBasicProgram.w / (Primitive)(2)) - (_SmallBasicProgram.button_w / (Primitive)(2)), _SmallBasicProgram.h / (Primitive)(3));
    // Size is applied after creation because AddButton takes only a caption and a position.
    Microsoft.SmallBasic.Library.Controls.SetSize(_SmallBasicProgram.button_run, _SmallBasicProgram.button_w, _SmallBasicProgram.button_h);
    _SmallBasicProgram.button_setting = Microsoft.SmallBasic.Library.Controls.AddButton((Primitive)(@"Settings"), (_SmallBasicProgram.w / (Primitive)(2)) - (_SmallBasicProgram.button_w / (Primitive)(2)), (_SmallBasicProgram.h * (Primitive)(2)) / (Primitive)(3));
    Microsoft.SmallBasic.Library.Controls.SetSize(_SmallBasicProgram.button_setting, _SmallBasicProgram.button_w, _SmallBasicProgram.button_h);
  }
  internal static void onbuttonclick()
  {
    // LastClickedButton gives the name of the button behind this event, which is then compared
    // with each stored name in turn.
    _SmallBasicProgram.button_pressed = Microsoft.SmallBasic.Library.Controls.LastClickedButton;
    if (Primitive.ConvertToBoolean(_SmallBasicProgram.button_pressed == _SmallBasicProgram.button_run))
    {
      // The batch file path is built from Program.Directory in the same way as the settings file
      // path, and the start screen stays open.
      LitDev.LDProcess.Start((Microsoft.SmallBasic.Library.Program.Directory + ((Primitive)@"/runapp.bat")), Microsoft.SmallBasic.Library.Program.Directory);
    }
    else if (Primitive.ConvertToBoolean(_SmallBasicProgram.button_pressed == _SmallBasicProgram.button_setting))
    {
      _SmallBasicProgram.drawsettings();
    }
    // A separate if chain handles the settings-screen buttons.
    if (Primitive.ConvertToBoolean(_SmallBasicProgram.button_pressed == _SmallBasicProgram.button_record_down))
    {
      // The binding is the key pressed last in the graphics window, lowercased, so a LastKey of A
      // is stored as a. The screen is then redrawn so the row shows the new value, and the file is
      // not touched until Ok.
      _SmallBasicProgram.down_gesture = Microsoft.SmallBasic.Library.Text.ConvertToLowerCase(Microsoft.SmallBasic.Library.GraphicsWindow.LastKey);
      _SmallBasicProgram.drawsettings();
    }
    else if (Primitive.ConvertToBoolean(_SmallBasicProgram.button_pressed == _SmallBasicProgram.button_record_left))
    {
      _SmallBasicProgram.left_gesture = Microsoft.SmallBasic.Library.Text.ConvertToLowerCase(Microsoft.SmallBasic.Library.GraphicsWindow.LastKey);
      _SmallBasicProgram.drawsettings();
    }
    else if (Primitive.ConvertToBoolean(_SmallBasicProgram.button_pressed == _SmallBasicProgram.button_record_right))
    {
      _SmallBasicProgram.right_gesture = Microsoft.SmallBasic.Library.Text.ConvertToLowerCase(Microsoft.SmallBasic.Library.GraphicsWindow.LastKey);
      _SmallBasicProgram.drawsettings();
    }
    else if (Primitive.ConvertToBoolean(_SmallBasicProgram.button_pressed == _SmallBasicProgram.button_record_up))
    {
      _SmallBasicProgram.up_gesture = Microsoft.SmallBasic.Library.Text.ConvertToLowerCase(Microsoft.SmallBasic.Library.GraphicsWindow.LastKey);
      _SmallBasicProgram.drawsettings();
    }
    else if (Primitive.ConvertToBoolean(_SmallBasicProgram.button_pressed == _SmallBasicProgram.button_ok_settings))
    {
      // Ok saves first so the file matches the fields, then returns to the start screen.
      _SmallBasicProgram.savesettings();
      _SmallBasicProgram.drawmainwindow();
    }
    else if (Primitive.ConvertToBoolean(_SmallBasicProgram.button_pressed == _SmallBasicProgram.button_cancel_settings))
    {
      // Cancel reloads from the file, discarding keys set since the last save, then returns to the
      // start screen.
      _SmallBasicProgram.loadsettings();
      _SmallBasicProgram.drawmainwindow();
    }
  }
  /// <summary>
  /// The screen is rebuilt from scratch on every call: the window is cleared and all six buttons
  /// are created again, so their stored names are refreshed each time a Set click redraws it.
  /// </summary>
  internal static void drawsettings()
  {
    Microsoft.SmallBasic.Library.GraphicsWindow.Clear();
    Microsoft.SmallBasic.Library.GraphicsWindow.Title = (Primitive)(@"Settings");
    Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = (Primitive)(@"Blue");
    Microsoft.SmallBasic.Library.GraphicsWindow.FontSize = (Primitive)(24);
    Microsoft.SmallBasic.Library.GraphicsWindow.DrawBoundText((Primitive)(0), (Primitive)(0), _SmallBasicProgram.w, (Primitive)(@"Configure hand gestures"));
    Microsoft.SmallBasic.Library.GraphicsWindow.FontSize = (Primitive)(18);
    // lw and lh must be set before the hint, the rows and the buttons below use them.
    _SmallBasicProgram.lw = (Primitive)(300);
    _SmallBasicProgram.lh = (Primitive)(30);
    Microsoft.SmallBasic.Library.GraphicsWindow.DrawBoundText((Primitive)(0), (Primitive)(50), _SmallBasicProgram.lw, (Primitive)(@"Press key and click set"));
    Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = (Primitive)(@"Black");
    // Rows start at x = 600/16 = 37.5 and y = 400/4 = 100. Gesture rows sit at 100 + n·30 for n =
    // 2 to 5, that is 160, 190, 220 and 250, leaving one blank row under the header.
    Microsoft.SmallBasic.Library.GraphicsWindow.DrawBoundText(_SmallBasicProgram.w / (Primitive)(16), _SmallBasicProgram.h / (Primitive)(4), _SmallBasicProgram.lw, (Primitive)(@"Gesture:   Action"));
    Microsoft.SmallBasic.Library.GraphicsWindow.DrawBoundText(_SmallBasicProgram.w / (Primitive)(16), ((_SmallBasicProgram.h / (Primitive)(4)) + ((Primitive)(2) * _SmallBasicProgram.lh)), _SmallBasicProgram.lw, (Primitive)(@"Down:      ") + _SmallBasicProgram.down_gesture);
    Microsoft.SmallBasic.Library.GraphicsWindow.DrawBoundText(_SmallBasicProgram.w / (Primitive)(16), ((_SmallBasicProgram.h / (Primitive)(4)) + ((Primitive)(3) * _SmallBasicProgram.lh)), _SmallBasicProgram.lw, (Primitive)(@"Left:         ") + _SmallBasicProgram.left_gesture);
    Microsoft.SmallBasic.Library.GraphicsWindow.DrawBoundText(_SmallBasicProgram.w / (Primitive)(16), ((_SmallBasicProgram.h / (Primitive)(4)) + ((Primitive)(4) * _SmallBasicProgram.lh)), _SmallBasicProgram.lw, (Primitive)(@"Right:       ") + _SmallBasicProgram.right_gesture);
    Microsoft.SmallBasic.Library.GraphicsWindow.DrawBoundText(_SmallBasicProgram.w / (Primitive)(16), ((_SmallBasicProgram.h / (Primitive)(4)) + ((Primitive)(5) * _SmallBasicProgram.lh)), _SmallBasicProgram.lw, (Primitive)(@"Up:           ") + _SmallBasicProgram.up_gesture);
    Microsoft.SmallBasic.Library.GraphicsWindow.FontSize = (Primitive)(14);
    // Each Set button sits just right of its row at x = 37.5 + 300 = 337.5, with the same y as the
    // row it records.
    _SmallBasicProgram.button_record_down = Microsoft.SmallBasic.Library.Controls.AddButton((Primitive)(@"Set"), (_SmallBasicProgram.w / (Primitive)(16)) + _SmallBasicProgram.lw, ((_SmallBasicProgram.h / (Primitive)(4)) + ((Primitive)(2) * _SmallBasicProgram.lh)));
    _SmallBasicProgram.button_record_left = Microsoft.SmallBasic.Library.Controls.AddButton((Primitive)(@"Set"), (_SmallBasicProgram.w / (Primitive)(16)) + _SmallBasicProgram.lw, ((_SmallBasicProgram.h / (Primitive)(4)) + ((Primitive)(3) * _SmallBasicProgram.lh)));
    _SmallBasicProgram.button_record_right = Microsoft.SmallBasic.Library.Controls.AddButton((Primitive)(@"Set"), (_SmallBasicProgram.w / (Primitive)(16)) + _SmallBasicProgram.lw, ((_SmallBasicProgram.h / (Primitive)(4)) + ((Primitive)(4) * _SmallBasicProgram.lh)));
    _SmallBasicProgram.button_record_up = Microsoft.SmallBasic.Library.Controls.AddButton((Primitive)(@"Set"), (_SmallBasicProgram.w / (Primitive)(16)) + _SmallBasicProgram.lw, ((_SmallBasicProgram.h / (Primitive)(4)) + ((Primitive)(5) * _SmallBasicProgram.lh)));
    // Ok and Cancel share y = 400·3/4 = 300, at x = 257.5 and 317.5.
    _SmallBasicProgram.button_ok_settings = Microsoft.SmallBasic.Library.Controls.AddButton((Primitive)(@"   Ok   "), ((_SmallBasicProgram.w / (Primitive)(16)) + _SmallBasicProgram.lw) - (Primitive)(80), (_SmallBasicProgram.h * (Primitive)(3)) / (Primitive)(4));
    _SmallBasicProgram.button_cancel_settings = Microsoft.SmallBasic.Library.Controls.AddButton((Primitive)(@"Cancel"), ((_SmallBasicProgram.w / (Primitive)(16)) + _SmallBasicProgram.lw) - (Primitive)(20), (_SmallBasicProgram.h * (Primitive)(3)) / (Primitive)(4));
  }
  internal static void loadsettings()
  {
    _SmallBasicProgram.down_gesture = Microsoft.SmallBasic.Library.File.ReadLine(_SmallBasicProgram.settings_file, (Primitive)(3));
    _SmallBasicProgram.left_gesture = Microsoft.SmallBasic.Library.File.ReadLine(_SmallBasicProgram.settings_file, (Primitive)(4));
    _SmallBasicProgram.right_gesture = Microsoft.SmallBasic.Library.File.ReadLine(_SmallBasicProgram.settings_file, (Primitive)(5));
    _SmallBasicProgram.up_gesture = Microsoft.SmallBasic.Library.File.ReadLine(_SmallBasicProgram.settings_file, (Primitive)(6));
    // In the saved layout every colon is at column 14: the quoted key down takes 6 characters,
    // followed by seven spaces. The value's opening quote is at column 15, so the value starts at
    // 14 + 2 = 16.
    _SmallBasicProgram.st_pos = Microsoft.SmallBasic.Library.Text.GetIndexOf(_SmallBasicProgram.down_gesture, (Primitive)(@":")) + (Primitive)(2);
    _SmallBasicProgram.down_gesture = Microsoft.SmallBasic.Library.Text.GetSubTextToEnd(_SmallBasicProgram.down_gesture, _SmallBasicProgram.st_pos);
    // Length minus 2 drops the closing quote and the trailing comma, so a value text of a",
    // becomes a.
    _SmallBasicProgram.down_gesture = Microsoft.SmallBasic.Library.Text.GetSubText(_SmallBasicProgram.down_gesture, (Primitive)(1), Microsoft.SmallBasic.Library.Text.GetLength(_SmallBasicProgram.down_gesture) - (Primitive)(2));
    _SmallBasicProgram.left_gesture = Microsoft.SmallBasic.Library.Text.GetSubTextToEnd(_SmallBasicProgram.left_gesture, _SmallBasicProgram.st_pos);
    _SmallBasicProgram.left_gesture = Microsoft.SmallBasic.Library.Text.GetSubText(_SmallBasicProgram.left_gesture, (Primitive)(1), Microsoft.SmallBasic.Library.Text.GetLength(_SmallBasicProgram.left_gesture) - (Primitive)(2));
    _SmallBasicProgram.right_gesture = Microsoft.SmallBasic.Library.Text.GetSubTextToEnd(_SmallBasicProgram.right_gesture, _SmallBasicProgram.st_pos);
    _SmallBasicProgram.right_gesture = Microsoft.SmallBasic.Library.Text.GetSubText(_SmallBasicProgram.right_gesture, (Primitive)(1), Microsoft.SmallBasic.Library.Text.GetLength(_SmallBasicProgram.right_gesture) - (Primitive)(2));
    _SmallBasicProgram.up_gesture = Microsoft.SmallBasic.Library.Text.GetSubTextToEnd(_SmallBasicProgram.up_gesture, _SmallBasicProgram.st_pos);
    // The up line is the last entry and has no comma, so only the closing quote is removed, with
    // length minus 1.
    _SmallBasicProgram.up_gesture = Microsoft.SmallBasic.Library.Text.GetSubText(_SmallBasicProgram.up_gesture, (Primitive)(1), Microsoft.SmallBasic.Library.Text.GetLength(_SmallBasicProgram.up_gesture) - (Primitive)(1));
  }
  internal static void savesettings()
  {
    // Character 34 is the double quote.
    _SmallBasicProgram.quote = Microsoft.SmallBasic.Library.Text.GetCharacter((Primitive)(34));
    // Eight lines are written by line number, forming a nested JSON object.
    Microsoft.SmallBasic.Library.File.WriteLine(_SmallBasicProgram.settings_file, (Primitive)(1), (Primitive)(@"{"));
    Microsoft.SmallBasic.Library.File.WriteLine(_SmallBasicProgram.settings_file, (Primitive)(2), (_SmallBasicProgram.quote + ((Primitive)(@"gesture_map") + (_SmallBasicProgram.quote + (Primitive)(@": {")))));
    // The padding after each key differs so that every colon lands at column 14, which
    // loadsettings depends on: seven spaces for down and left, six for right and nine for up.
    Microsoft.SmallBasic.Library.File.WriteLine(_SmallBasicProgram.settings_file, (Primitive)(3), (_SmallBasicProgram.quote + ((Primitive)(@"down") + (_SmallBasicProgram.quote + ((Primitive)(@"       :") + (_SmallBasicProgram.quote + (_SmallBasicProgram.down_gesture + (_SmallBasicProgram.quote + (Primitive)(@",")))))))));
    Microsoft.SmallBasic.Library.File.WriteLine(_SmallBasicProgram.settings_file, (Primitive)(4), (_SmallBasicProgram.quote + ((Primitive)(@"left") + (_SmallBasicProgram.quote + ((Primitive)(@"       :") + (_SmallBasicProgram.quote + (_SmallBasicProgram.left_gesture + (_SmallBasicProgram.quote + (Primitive)(@",")))))))));
    Microsoft.SmallBasic.Library.File.WriteLine(_SmallBasicProgram.settings_file, (Primitive)(5), (_SmallBasicProgram.quote + ((Primitive)(@"right") + (_SmallBasicProgram.quote + ((Primitive)(@"      :") + (_SmallBasicProgram.quote + (_SmallBasicProgram.right_gesture + (_SmallBasicProgram.quote + (Primitive)(@",")))))))));
    // The last entry has no trailing comma, which keeps the JSON valid, and for that reason
    // loadsettings strips one fewer character here.
    Microsoft.SmallBasic.Library.File.WriteLine(_SmallBasicProgram.settings_file, (Primitive)(6), (_SmallBasicProgram.quote + ((Primitive)(@"up") + (_SmallBasicProgram.quote + ((Primitive)(@"         :") + (_SmallBasicProgram.quote + _SmallBasicProgram.up_gesture + _SmallBasicProgram.quote))))));
    // The two closing braces end the inner gesture_map object and then the outer one.
    Microsoft.SmallBasic.Library.File.WriteLine(_SmallBasicProgram.settings_file, (Primitive)(7), (Primitive)(@"}"));
    Microsoft.SmallBasic.Library.File.WriteLine(_SmallBasicProgram.settings_file, (Primitive)(8), (Primitive)(@"}"));
  }
}
