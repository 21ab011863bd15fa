/*
 * Event data carrying one cursor line number, fixed at construction and read back through Line().
 */
using System;

namespace BrareMex.Syslog.SyslogWin {
    public class myRichtTextBoxArgs : EventArgs {
        private int cursorLineNumber;

        public myRichtTextBoxArgs(int l) {
            cursorLineNumber = l;
        }

        public int Line () {
            return cursorLineNumber;
        }
    }
}
