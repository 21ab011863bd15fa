namespace BrareMex.Syslog.SyslogWin
{
    using System.IO;

    /// <summary>
    /// Writes frames to a trace file that starts with the six ASCII bytes "EyeSDN". Each record is
    /// a 0xFF marker, an escaped 12-byte header and the escaped frame bytes.
    /// </summary>
    internal class eyesdnDump
    {
        private string Filename;
        private FileStream stream;
        private BinaryWriter writer;

        public eyesdnDump(string Filename)
        {
            this.Filename = Filename;
            this.stream = new FileStream(this.Filename, FileMode.Create);
            this.writer = new BinaryWriter(this.stream);
            // BinaryWriter writes a char with its default UTF-8 encoding, so each of these letters
            // takes one byte.
            this.writer.Write('E');
            this.writer.Write('y');
            this.writer.Write('e');
            this.writer.Write('S');
            this.writer.Write('D');
            this.writer.Write('N');
            this.writer.Flush();
        }

        public void close()
        {
            this.writer.Close();
            this.stream.Close();
        }

        /// <summary>
        /// Returns the payload length on success or -1 on a write error; a failure can leave a
        /// partial record in the file. rx frames are stored with origin 0 and transmitted frames
        /// with origin 1.
        /// </summary>
        public int dump(int channel, ulong secs, int usecs, bool rx, int len, byte[] buf)
        {
            int result;
            header header = new header();
            header.channel = channel;
            header.usecs = usecs;
            header.secs = secs;
            header.origin = rx ? 0 : 1;
            header.size = len;
            try
            {
                // 0xFF is written raw and starts each record. writeEsc keeps it out of the escaped
                // data that follows.
                this.writer.Write((byte) 0xff);
            }
            catch
            {
                return -1;
            }
            result = this.writeHeader(header);
            if (result >= 0)
            {
                result = this.writeEsc(buf, len);
                if (result < 0)
                {
                    return result;
                }
                try
                {
                    this.writer.Flush();
                }
                catch
                {
                    result = -1;
                }
            }
            return result;
        }

        private int writeEsc(byte[] buf, int len)
        {
            try
            {
                for (int i = 0; i < len; i++)
                {
                    byte b = buf[i];
                    // 0xFF and 0xFE are stored as 0xFE followed by the value minus 2, so 0xFF
                    // becomes FE FD and 0xFE becomes FE FC.
                    if ((b == 0xff) || (b == 0xfe))
                    {
                        this.writer.Write((byte) 0xfe);
                        b = (byte) (b - 2);
                    }
                    this.writer.Write(b);
                }
            }
            catch
            {
                return -1;
            }
            return len;
        }

        /// <summary>
        /// Big-endian layout: 3 bytes of microseconds, a zero byte, 4 bytes of seconds, the
        /// channel, the origin, and 2 bytes of size. Seconds are cut to 32 bits and size to 16 bits,
        /// so for example a size of 0x10005 is stored as 5.
        /// </summary>
        private int writeHeader(header header)
        {
            byte[] buf = new byte[12];
            uint secs = (uint) (header.secs & 0xffffffffL);
            buf[0] = (byte) ((header.usecs & 0xff0000) >> 16);
            buf[1] = (byte) ((header.usecs & 0xff00) >> 8);
            buf[2] = (byte) (header.usecs & 0xff);
            buf[3] = 0;
            buf[4] = (byte) ((secs & 0xff000000) >> 24);
            buf[5] = (byte) ((secs & 0xff0000) >> 16);
            buf[6] = (byte) ((secs & 0xff00) >> 8);
            buf[7] = (byte) (secs & 0xff);
            buf[8] = (byte) header.channel;
            buf[9] = (byte) header.origin;
            buf[10] = (byte) ((header.size & 0xff00) >> 8);
            buf[11] = (byte) (header.size & 0xff);
            return this.writeEsc(buf, 12);
        }

        private struct header
        {
            public int channel;
            public int usecs;
            public ulong secs;
            public int origin;
            public int size;
        }
    }
}
