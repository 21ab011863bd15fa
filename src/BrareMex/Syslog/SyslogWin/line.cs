/*
 * Holds one displayed line: its text, the colours and brushes used to draw it, an int reference
 * and offset, plus selected and marked flags and a skipOffset.
 */
using System.Drawing;

namespace BrareMex.Syslog.SyslogWin {
  public class line {
    public string value;
    public SolidBrush foregroundBrush;
    public SolidBrush backgroundBrush;
    public Color foregroundColor;
    public Color backgroundColor;
    public int reference;
    public bool selected;
    public bool marked;
    public int offset;
    public int skipOffset;

    /// <summary>
    /// selected, marked and skipOffset are not set here and start as false, false and 0.
    /// </summary>
    public line(Color foregroundColor, SolidBrush foregroundBrush, Color backgroundColor, SolidBrush backgroundBrush, string value, int reference, int offset) {
      this.foregroundColor = foregroundColor;
      this.foregroundBrush = foregroundBrush;
      this.backgroundColor = backgroundColor;
      this.backgroundBrush = backgroundBrush;
      this.value = value;
      this.reference = reference;
      this.offset = offset;
    }
  }
}
