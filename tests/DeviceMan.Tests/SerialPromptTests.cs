/*
 * Opens each serial-number prompt modally and, once it is shown, types the entries in turn and
 * presses its OK button. It records after each press whether the prompt stayed open, which tells
 * refused input from accepted input. The tests then check the final dialog result and the number
 * the prompt parsed.
 */
using System;
using System.Windows.Forms;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The serial-number prompts FormAppProg shows while programming a board.
  public class SerialPromptTests
  {
    // Shows the prompt modally, types each entry and presses OK; returns whether the prompt was
    // still open after each press, and the dialog result.
    static (bool[] AStillOpen, DialogResult AResult) Answer(Form AForm, string ABoxName, params string[] AEntries) {
      var AStillOpen = new bool[AEntries.Length];
      AForm.Shown += (s, e) => {
        // Searches the child controls by name, so a box inside a panel is still found.
        var ABox = (TextBox)AForm.Controls.Find(ABoxName, true)[0];
        // The loop stops at the first accepted entry, because accepting sets DialogResult.
        for (int i = 0; i < AEntries.Length && AForm.DialogResult == DialogResult.None; i++) {
          ABox.Text = AEntries[i];
          ((Button)AForm.AcceptButton).PerformClick();
          AStillOpen[i] = AForm.DialogResult == DialogResult.None;
        }
        // If no entry was accepted, Cancel is set so that ShowDialog returns.
        if (AForm.DialogResult == DialogResult.None) AForm.DialogResult = DialogResult.Cancel;
      };
      return (AStillOpen, AForm.ShowDialog());
    }

    [Fact]
    public void Serial_prompt_refuses_a_non_number_and_takes_a_number() {
      var AForm = new FormSerial { SerialText1 = "Serial Number provided below", SerialNumber = 7 };
      // "12a" and the empty entry are not numbers, and 70000 is above 65535, the largest ushort;
      // only 42 is accepted.
      var (AStillOpen, AResult) = Answer(AForm, "textBoxSerialNumber", "12a", "", "70000", "42");
      Assert.Equal(new[] { true, true, true, false }, AStillOpen);
      Assert.Equal(DialogResult.OK, AResult);
      Assert.Equal((ushort)42, AForm.SerialNumber);
    }

    [Fact]
    public void Bridge_board_prompt_takes_the_serial_as_it_is_printed() {
      var AForm = new Form3WireSerial { SerialNumber = 0 };
      // "01.02.A0" has three groups instead of four, and "G0" is not hex. Only four hex groups are
      // accepted, read as the bytes 0x01, 0x02, 0xA0 and 0xFF.
      var (AStillOpen, AResult) = Answer(AForm, "textBoxSerialNumber", "01.02.A0", "01.02.G0.FF", "01.02.A0.FF");
      Assert.Equal(new[] { true, true, false }, AStillOpen);
      Assert.Equal(DialogResult.OK, AResult);
      Assert.Equal(0x0102A0FFu, AForm.SerialNumber);
    }

    [Fact]
    public void Date_code_prompt_refuses_a_non_number_date_code() {
      var AForm = new FMicroLoggerSerial { DateCode = 2415, SerialNumber = 0 };
      // "24w5" is refused, so the prompt stays open and the helper then cancels it.
      var (AStillOpen, AResult) = Answer(AForm, "textBoxDateCode", "24w5");
      Assert.True(AStillOpen[0]);
      Assert.Equal(DialogResult.Cancel, AResult);
    }
  }
}
