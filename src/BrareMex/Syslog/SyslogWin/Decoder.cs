/*
 * Turns ISDN frames into readable text. Each frame arrives as text of two-digit hex pairs, laid
 * out so that byte k starts at character 3k. Decode gives a one-line summary: ControlField
 * classifies the control byte at character 6, GetBrace marks the poll/final bit, GetNS and GetNR
 * print sequence numbers, and GetMessageType adds the call reference and the layer-3 message name.
 * ShowDecoded turns the elements after the message type into bytes and walks them with
 * DecodeElement, which passes each one to SingleByteIE or MultiByteIE; those call DumpCause,
 * DumpNumber and DumpMsg. Failures travel back through a ref int flag instead of exceptions, and
 * ShowDecoded stops at the first element that sets it.
 */
namespace BrareMex.Syslog.SyslogWin
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Text;

    public class Decoder
    {
        /// <summary>
        /// Row n holds data for the n-th element found by the last ShowDecoded call: column 0 is
        /// the character where its hex text starts and column 1 is its width in characters.
        /// ShowDecoded replaces the whole array on every call.
        /// </summary>
        private int[,] SelPos;
        private string[] Last2 = new string[2];
        private string[] Last4 = new string[4];

        /// <summary>
        /// idx points at the length byte of a cause element, just after its identifier. The
        /// returned text starts with a space so it reads well after a label such as "Cause:". error
        /// is set to 1 when the content length is below 2 or any read goes past the array, and the
        /// text built so far is still returned.
        /// </summary>
        private string DumpCause(byte[] ba, int idx, ref int error)
        {
            string str = " ";
            error = 0;
            try
            {
                // Only an index beyond the end is caught here. An index equal to Length fails on
                // the next read and is handled by the catch below.
                if (idx > ba.Length)
                {
                    error = 1;
                    return str;
                }
                // A cause needs at least the location octet and the cause value octet, so a
                // content length of 0 or 1 is rejected. The post-increment moves idx onto the
                // location octet.
                if (ba[idx++] < 2)
                {
                    error = 1;
                    return str;
                }
                // The location is in the low nibble of octet 3.
                int location = ba[idx] & 15;
                // Bit 8 clear means an extension octet follows the location octet. Stepping over
                // it keeps the cause value at idx + 1 in both layouts. For example, with 08 02 80
                // 90, idx sits on 0x80, bit 8 is set, and ba[idx + 1] & 0x7f is 0x10.
                if ((ba[idx] & 0x80) == 0)
                {
                    idx++;
                }
                // The top bit of the cause octet is masked off, so 0x90 and 0x10 select the same
                // text. Values with no case give "Unknown cause value".
                switch (ba[idx + 1] & 0x7f)
                {
                    case 1:
                        {
                            str = str + "Unallocated (unassigned) number";
                            break;
                        }
                    case 2:
                        {
                            str = str + "No route to specified transit network";
                            break;
                        }
                    case 3:
                        {
                            str = str + "No route to destination";
                            break;
                        }
                    case 6:
                        {
                            str = str + "Channel Unacceptable";
                            break;
                        }
                    case 7:
                        {
                            str = str + "Call awarded and being delivered in an established channel";
                            break;
                        }
                    case 0x10:
                        {
                            str = str + "Normal call clearing";
                            break;
                        }
                    case 0x11:
                        {
                            str = str + "User busy";
                            break;
                        }
                    case 0x12:
                        {
                            str = str + "No user responding";
                            break;
                        }
                    case 0x13:
                        {
                            str = str + "No answer from user (user alerted)";
                            break;
                        }
                    case 0x15:
                        {
                            str = str + "Call Rejected";
                            break;
                        }
                    case 0x16:
                        {
                            str = str + "Number changed";
                            break;
                        }
                    case 0x1a:
                        {
                            str = str + "Non selected user clearing";
                            break;
                        }
                    case 0x1b:
                        {
                            str = str + "Destination out of order";
                            break;
                        }
                    case 0x1c:
                        {
                            str = str + "Invalid number format";
                            break;
                        }
                    case 0x1d:
                        {
                            str = str + "facility rejected";
                            break;
                        }
                    case 0x1e:
                        {
                            str = str + "Response to status enquiry";
                            break;
                        }
                    case 0x1f:
                        {
                            str = str + "Normal, unspecified";
                            break;
                        }
                    case 0x22:
                        {
                            str = str + "No circuit/channel available";
                            break;
                        }
                    case 0x26:
                        {
                            str = str + "Network out of order";
                            break;
                        }
                    case 0x29:
                        {
                            str = str + "Temporary failure";
                            break;
                        }
                    case 0x2a:
                        {
                            str = str + "Switching equipment congestion";
                            break;
                        }
                    case 0x2b:
                        {
                            str = str + "Access information discarded";
                            break;
                        }
                    case 0x2c:
                        {
                            str = str + "Requested circuit/channel not available";
                            break;
                        }
                    case 0x2d:
                        {
                            str = str + "Pre-empted";
                            break;
                        }
                    case 0x2f:
                        {
                            str = str + "Resources unavailable, unspecified";
                            break;
                        }
                    case 0x31:
                        {
                            str = str + "Quality of service unavailable";
                            break;
                        }
                    case 0x32:
                        {
                            str = str + "Requested facility not subscribed";
                            break;
                        }
                    case 0x34:
                        {
                            str = str + "Outgoing calls barred";
                            break;
                        }
                    case 0x36:
                        {
                            str = str + "Incoming calls barred";
                            break;
                        }
                    case 0x39:
                        {
                            str = str + "Bearer capability not authorised";
                            break;
                        }
                    case 0x3a:
                        {
                            str = str + "Bearer capability not presently available";
                            break;
                        }
                    case 0x3f:
                        {
                            str = str + "Service or option not available, unspecified";
                            break;
                        }
                    case 0x41:
                        {
                            str = str + "Bearer capability not implemented";
                            break;
                        }
                    case 0x42:
                        {
                            str = str + "Channel type not implemented";
                            break;
                        }
                    case 0x45:
                        {
                            str = str + "Requested facility not implemented";
                            break;
                        }
                    case 0x46:
                        {
                            str = str + "Only restricted digital information bearer capability is available";
                            break;
                        }
                    case 0x4f:
                        {
                            str = str + "Service or option not implemented, unspecified";
                            break;
                        }
                    case 0x51:
                        {
                            str = str + "Invalid call reference value";
                            break;
                        }
                    case 0x52:
                        {
                            str = str + "Identified channel does not exist";
                            break;
                        }
                    case 0x53:
                        {
                            str = str + "A suspended call exists, but this call identity does not";
                            break;
                        }
                    case 0x54:
                        {
                            str = str + "Call identity in use";
                            break;
                        }
                    case 0x55:
                        {
                            str = str + "No call suspended";
                            break;
                        }
                    case 0x56:
                        {
                            str = str + "Call having the requested call identity has been cleared";
                            break;
                        }
                    case 0x58:
                        {
                            str = str + "Incompatible destination";
                            break;
                        }
                    case 0x5b:
                        {
                            str = str + "Invalid transit network selection";
                            break;
                        }
                    case 0x5f:
                        {
                            str = str + "Invalid message, unspecified";
                            break;
                        }
                    case 0x60:
                        {
                            str = str + "Mandatory information element is missing";
                            break;
                        }
                    case 0x61:
                        {
                            str = str + "Message type nonexistent or not implemented";
                            break;
                        }
                    case 0x62:
                        {
                            str = str + "Message not compatible with call state or message type nonexistent or not implemented";
                            break;
                        }
                    case 0x63:
                        {
                            str = str + "Information element nonexistent or not implemented";
                            break;
                        }
                    case 0x64:
                        {
                            str = str + "Invalid information element contents";
                            break;
                        }
                    case 0x65:
                        {
                            str = str + "Message not compatible with call state";
                            break;
                        }
                    case 0x66:
                        {
                            str = str + "Recovery on timer expiry";
                            break;
                        }
                    case 0x6f:
                        {
                            str = str + "Protocol error, unspecified";
                            break;
                        }
                    case 0x7f:
                        {
                            str = str + "Interworking, unspecified";
                            break;
                        }
                    default:
                        {
                            str = str + "Unknown cause value";
                            break;
                        }
                }
                // Normal call clearing never gets a location. Other causes get one only when bits
                // 2 to 4 of the location are non-zero; a location not listed appends nothing.
                if (((ba[idx + 1] & 0x7f) != 0x10) && ((location & 14) != 0))
                {
                    // Example: 08 02 82 91 gives location 2 and cause 0x11, so the text is " User
                    // busy, Location: Public network serving local user". Locations 6, 8, 9 and 11
                    // to 15 pass the test above but add nothing here.
                    switch (location)
                    {
                        case 2:
                            {
                                str = str + ", Location: Public network serving local user";
                                break;
                            }
                        case 3:
                            {
                                str = str + ", Location: Transit network";
                                break;
                            }
                        case 4:
                            {
                                str = str + ", Location: Public network serving remote user";
                                break;
                            }
                        case 5:
                            {
                                str = str + ", Location: Private network serving remote user";
                                break;
                            }
                        case 7:
                            {
                                str = str + ", Location: International network";
                                break;
                            }
                        case 10:
                            {
                                str = str + ", Location: Network beyond interworking point";
                                break;
                            }
                    }
                }
            }
            catch
            {
                // Any out-of-range read becomes error 1. str keeps whatever cause text was added
                // before the failure, and MultiByteIE still puts its label in front.
                error = 1;
            }
            return str;
        }

        /// <summary>
        /// Decodes a party number element whose length byte is at idx. The byte before it is the
        /// element identifier; identifier 0x74 marks a redirecting number, which may carry a
        /// reason. That byte is read before the range check, so idx must be at least 1, which
        /// MultiByteIE always meets by passing its own index plus one.
        /// </summary>
        private string DumpNumber(byte[] ba, int idx, ref int error)
        {
            string str = " ";
            error = 0;
            bool redirNumber = ba[idx - 1] == 0x74;
            try
            {
                if (idx > ba.Length)
                {
                    error = 1;
                    return str;
                }
                // len starts as the content length. It drops by one for each extension octet
                // consumed, so after the header len - 1 is the digit count.
                int len = ba[idx++];
                // Bits 5 to 7 of the first content octet give the type of number. The values 0x30,
                // 0x50, 0x60 and 0x70 print "Undefined".
                switch (ba[idx] & 0x70)
                {
                    case 0:
                        {
                            str = str + "Unknown";
                            break;
                        }
                    case 0x10:
                        {
                            str = str + "International";
                            break;
                        }
                    case 0x20:
                        {
                            str = str + "National";
                            break;
                        }
                    case 0x40:
                        {
                            str = str + "Subscriber";
                            break;
                        }
                    default:
                        {
                            str = str + "Undefined";
                            break;
                        }
                }
                // Bit 8 clear on the type octet means a presentation and screening octet follows.
                // Presentation bits 6 and 7 equal to 01 are reported as restricted. Any screening
                // value in bits 1 and 2 other than 3 is reported as user-provided.
                if ((ba[idx] & 0x80) == 0)
                {
                    idx++;
                    len--;
                    if ((ba[idx] & 0x60) == 0x20)
                    {
                        str = str + ", Presentation-restricted";
                    }
                    if ((ba[idx] & 3) != 3)
                    {
                        str = str + ", User-provided";
                    }
                }
                // A third header octet exists only when the previous octet also had bit 8 clear.
                // Its reason is printed only for a redirecting number (redirNumber).
                if ((ba[idx] & 0x80) == 0)
                {
                    idx++;
                    len--;
                    // The reason sits in bits 1 to 4. For numbers that are not redirecting, this
                    // octet is still stepped over, which moves idx and len so the digits are found
                    // in the right place.
                    if (redirNumber)
                    {
                        str = str + ", Redirecting Reason: ";
                        switch (ba[idx] & 15)
                        {
                            case 0:
                                {
                                    str = str + "Unknown";
                                    break;
                                }
                            case 1:
                                {
                                    str = str + "CF busy";
                                    break;
                                }
                            case 2:
                                {
                                    str = str + "CF no reply";
                                    break;
                                }
                            case 4:
                                {
                                    str = str + "Call deflection";
                                    break;
                                }
                            case 9:
                                {
                                    str = str + "Called DTE out of order";
                                    break;
                                }
                            case 10:
                                {
                                    str = str + "CF by the called DTE";
                                    break;
                                }
                            case 15:
                                {
                                    str = str + "CF unconditional";
                                    break;
                                }
                            default:
                                {
                                    str = str + "Reserved";
                                    break;
                                }
                        }
                    }
                }
                // The digits start one byte after the last header octet. For example, length 5
                // with one header octet and 4 digits gives len = 5, so len - 1 = 4 characters from
                // idx + 1.
                if (len > 1)
                {
                    str = str + " \"" + Encoding.ASCII.GetString(ba, idx + 1, len - 1) + "\"";
                }
            }
            catch
            {
                // Handles reads past the array and a digit run longer than the bytes left, which
                // Encoding.GetString rejects with an exception. The text decoded up to that point
                // is kept.
                error = 1;
            }
            // Worked example: 6C 06 21 81 33 34 35 36 gives len 6 and type 0x20, National. The
            // octet 0x81 adds ", User-provided" and lowers len to 5. Its bit 8 is set, so no
            // reason octet is read. Four ASCII digits follow, so the result is " National,
            // User-provided \"3456\"".
            return str;
        }

        /// <summary>
        /// Prints the contents of an element as space-prefixed two-digit hex; it is used for
        /// elements with no specific decoding. idx points at the length byte, so 1C 03 91 A1 05
        /// gives " 91 A1 05". A length of 0 gives an empty string with no error.
        /// </summary>
        private string DumpMsg(byte[] ba, int idx, ref int error)
        {
            string str = "";
            error = 0;
            try
            {
                if (idx > ba.Length)
                {
                    error = 1;
                    return str;
                }
                // The bound reads the length byte again on each pass. When idx equals the array
                // length, that first read throws and the catch sets error.
                for (int i = 0; i < ba[idx]; i++)
                {
                    int offset = (i + idx) + 1;
                    // A length that reaches past the array stops the loop with error 1 but keeps
                    // the bytes that were present, so the caller still shows a partial dump.
                    if (offset >= ba.Length)
                    {
                        error = 1;
                        break;
                    }
                    str = str + string.Format(" {0,2:X2}", ba[offset]);
                }
            }
            catch
            {
                error = 1;
            }
            return str;
        }

        /// <summary>
        /// Decodes the element at idx and returns its size in bytes, which ShowDecoded adds to idx
        /// to reach the next element. A return of 0 means the end of the buffer or an element that
        /// could not be read. Callers must stop then, since 0 would never move idx forward. The top
        /// bit of the first byte separates single-byte elements from those with a length byte.
        /// </summary>
        private int DecodeElement(byte[] ba, int idx, out string decoded, ref int error)
        {
            int len;
            // Reaching exactly the end leaves error untouched, so a frame that ends cleanly after
            // its last element is not reported as incomplete.
            if (idx >= ba.GetLength(0))
            {
                decoded = " ";
                len = 0;
            }
            else if ((ba[idx] & 0x80) == 0x80)
            {
                // This path leaves error as it was; ShowDecoded only arrives here while error is
                // 0.
                decoded = this.SingleByteIE(ba[idx]);
                len = 1;
            }
            else
            {
                try
                {
                    // Failures inside DumpCause, DumpNumber and DumpMsg never reach this catch,
                    // because those methods catch their own exceptions and set error. Only reads
                    // made directly in MultiByteIE land here, and the catch resets len to 0, which
                    // ends the walk.
                    decoded = this.MultiByteIE(ba, idx, out len, ref error);
                }
                catch (IndexOutOfRangeException)
                {
                    // An element that states more bytes than the frame holds is incomplete.
                    decoded = " ";
                    len = 0;
                    error = 1;
                }
            }
            return len;
        }

        /// <summary>
        /// Single-octet elements: the high nibble is the identifier and the low nibble the value.
        /// For shift, bit 4 clear selects locking and bits 1 to 3 give the codeset.
        /// </summary>
        private string SingleByteIE(byte b)
        {
            switch (b & 0xf0)
            {
                case 0x80:
                    return "Reserved";

                case 0x90:
                    if ((b & 8) == 0)
                    {
                        return string.Format("Locking Shift to Codeset {0:d}", b & 7);
                    }
                    return string.Format("Non Locking Shift to Codeset {0:d}", b & 7);

                case 0xa0:
                    // For 0xA0 to 0xAF, bit 1 alone decides: odd values read as sending complete
                    // and even values as more data.
                    if ((b & 1) == 0)
                    {
                        return "More Data";
                    }
                    return "Sending Complete";

                case 0xb0:
                    // Only 0xBF reports receiver not ready; 0xB0 to 0xBE all report ready.
                    if ((b & 15) == 15)
                    {
                        return "Congestion level: Receiver no Ready";
                    }
                    return "Congestion level: Receiver Ready";

                case 0xd0:
                    return "Repeat Indicator (not for ETSI)";

                default:
                    // The 0xC0, 0xE0 and 0xF0 families end here and are printed with the whole
                    // byte, so 0xE1 gives "Unknow Single Byte IE: E1".
                    return string.Format("Unknow Single Byte IE: {0,2:X2}", b);
            }
        }

        /// <summary>
        /// len is the total element size: the identifier byte, the length byte and the contents.
        /// For example, a length byte of 3 gives len 5. It is 0 when the length byte lies past the
        /// array; a fixed-offset read below past the array then throws, and DecodeElement reports
        /// the element as incomplete.
        /// </summary>
        private string MultiByteIE(byte[] ba, int idx, out int len, ref int error)
        {
            string str;
            if (ba.Length > (idx + 1))
            {
                len = ba[idx + 1] + 2;
            }
            else
            {
                len = 0;
            }
            switch (ba[idx])
            {
                // Returns without reading the contents. len still comes from the length byte, so
                // the contents are skipped rather than shown.
                case 0:
                    return "Segemented message:";

                case 4:
                    // The decoded form needs three or more content bytes; shorter bearer elements
                    // fall back to a hex dump. The capability comes from bits 1 to 5 of the first
                    // content byte, so 04 03 88 90 A2 gives Unrestricted Digital Information. An
                    // unlisted value leaves only the label.
                    if (len >= 5)
                    {
                        str = "Bearer capability: ";
                        switch (ba[idx + 2] & 0x1f)
                        {
                            case 0:
                                {
                                    str = str + "Speech";
                                    break;
                                }
                            case 8:
                                {
                                    str = str + "Unrestricted Digital Information";
                                    break;
                                }
                            case 9:
                                {
                                    str = str + "Restricted Digital Information";
                                    break;
                                }
                            case 0x10:
                                {
                                    str = str + "3.1 kHz Audio";
                                    break;
                                }
                            case 0x18:
                                {
                                    str = str + "Video";
                                    break;
                                }
                        }
                        error = 0;
                        return str;
                    }
                    return ("Bearer capability:" + this.DumpMsg(ba, idx + 1, ref error));

                case 8:
                    // DumpCause gets the index of the length byte, and its text starts with a
                    // space, giving "Cause: ...".
                    return ("Cause:" + this.DumpCause(ba, idx + 1, ref error));

                case 0x10:
                    return ("Call identity:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x14:
                    return ("Call state:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x18:
                    // One content byte with the interface type bit 6 clear is read as a channel
                    // choice from bits 1 and 2. For example, 18 01 89 gives B1.
                    if ((len == 3) && ((ba[idx + 2] & 0x20) == 0))
                    {
                        str = "Channel Identification: ";
                        switch (ba[idx + 2] & 3)
                        {
                            case 0:
                                {
                                    str = str + "No Channel";
                                    break;
                                }
                            case 1:
                                {
                                    str = str + "B1";
                                    break;
                                }
                            case 2:
                                {
                                    str = str + "B2";
                                    break;
                                }
                            case 3:
                                {
                                    str = str + "Any Channel";
                                    break;
                                }
                        }
                        return str;
                    }
                    // With bit 6 set and a second content byte of 0x83, the third content byte
                    // carries the channel number in its low six bits. So 18 03 A9 83 81 gives
                    // "#1".
                    if (((len >= 5) && ((ba[idx + 2] & 0x20) == 0x20)) && (ba[idx + 3] == 0x83))
                    {
                        str = "Channel Identification: #";
                        int channel = ba[idx + 4] & 0x3f;
                        return (str + channel.ToString());
                    }
                    // Any other layout, including a second content byte other than 0x83, is shown
                    // as hex.
                    return ("Channel identification:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x1c:
                    return ("Facility:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x1e:
                    // Exactly two content bytes are decoded, with the description in bits 1 to 7
                    // of the second one; 1E 02 81 88 gives the in-band information text. An
                    // unlisted description leaves only the label, and other lengths are dumped as
                    // hex.
                    if (len == 4)
                    {
                        str = "Progress indicator: ";
                        switch (ba[idx + 3] & 0x7f)
                        {
                            case 1:
                                {
                                    str = str + "Not end-to-end ISDN, further info may be available in-band";
                                    break;
                                }
                            case 2:
                                {
                                    str = str + "Destination address is non-ISDN";
                                    break;
                                }
                            case 3:
                                {
                                    str = str + "Origination address is non-ISDN";
                                    break;
                                }
                            case 4:
                                {
                                    str = str + "Call has returned to the ISDN";
                                    break;
                                }
                            case 5:
                                {
                                    str = str + "Interworking has occured";
                                    break;
                                }
                            case 8:
                                {
                                    str = str + "In-band information or an appropriate pattern is now available";
                                    break;
                                }
                        }
                        return str;
                    }
                    return ("Progress indicator:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x20:
                    return ("Network-specific facilities:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x27:
                    return ("Notification indicator:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x28:
                    return ("Display:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x29:
                    // Six content bytes are read as year, month, day, hour, minute and second;
                    // five are read the same way without seconds. Each byte prints as a two-digit
                    // decimal number, so 0x09 prints as 09 and 0x1E as 30. Other lengths are
                    // dumped as hex.
                    if (len == 8)
                    {
                        return string.Format("Date/time: {0:D2}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", ba[idx + 2], ba[idx + 3], ba[idx + 4], ba[idx + 5], ba[idx + 6], ba[idx + 7]);
                    }
                    if (len == 7)
                    {
                        return string.Format("Date/time: {0:D2}-{1:D2}-{2:D2} {3:D2}:{4:D2}", ba[idx + 2], ba[idx + 3], ba[idx + 4], ba[idx + 5], ba[idx + 6]);
                    }
                    return ("Date/time:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x2c:
                    return ("Keypad facility:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x32:
                    return ("Information Request:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x34:
                    return ("Signal:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x36:
                    return ("Switchhook:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x38:
                    return ("Feature Activation:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x39:
                    return ("Feature Indication:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x40:
                    return ("Information rate:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x42:
                    return ("End-to-end transit delay:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x43:
                    return ("Transit delay selection and indication:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x44:
                    return ("Packet layer binary parameters:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x45:
                    return ("Packet layer window size:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x46:
                    return ("Packet size:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x47:
                    return ("Closed user group:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x4a:
                    return ("Reverse charge indication:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x4c:
                    // DumpNumber also serves 0x6c, 0x70 and 0x74. It reads the identifier byte
                    // itself to decide whether a redirecting reason may follow.
                    return ("Connected Number:" + this.DumpNumber(ba, idx + 1, ref error));

                case 0x6c:
                    return ("Calling party number:" + this.DumpNumber(ba, idx + 1, ref error));

                case 0x6d:
                    return ("Calling party subaddress:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x70:
                    return ("Called party number:" + this.DumpNumber(ba, idx + 1, ref error));

                case 0x71:
                    return ("Called party subaddress:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x74:
                    return ("Redirecting number:" + this.DumpNumber(ba, idx + 1, ref error));

                case 0x76:
                    return ("Redirection Number:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x78:
                    return ("Transit network selection:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x79:
                    return ("Restart indicator:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x7c:
                    return ("Low layer compatibility:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x7d:
                    {
                        // Fewer than two content bytes breaks out of the switch to the hex dump
                        // that follows it.
                        if (len < 4)
                        {
                            break;
                        }
                        str = "High layer compatibility: ";
                        // The value is taken from bits 1 to 7 of the second content byte, so 7D 02
                        // 91 81 gives Telephony. Values not listed give the catch-all text.
                        switch (ba[idx + 3] & 0x7f)
                        {
                            case 1:
                                {
                                    return str + "Telephony";
                                }
                            case 4:
                                {
                                    return str + "Fax Group 2/3";
                                }
                            case 0x21:
                                {
                                    return str + "Fax Group 4 Class I";
                                }
                            case 0x24:
                                {
                                    return str + "Fax Group 4 Class II and III";
                                }
                        }
                        return str + "Something very exotic...";
                    }
                case 0x7e:
                    return ("User-user:" + this.DumpMsg(ba, idx + 1, ref error));

                case 0x7f:
                    return ("Escape for extension:" + this.DumpMsg(ba, idx + 1, ref error));

                default:
                    // len still comes from the length byte, so unknown elements are skipped and
                    // decoding goes on with the next one.
                    return "Unknown Multi Byte Information Element!";
            }
            // Reached only from the short high layer compatibility case above.
            return ("High layer compatibility:" + this.DumpMsg(ba, idx + 1, ref error));
        }

        /// <summary>
        /// Splits the layer-3 part of one frame into one line per information element. st holds hex
        /// pairs, with the call reference length at character 15 (12 for UI). It returns an empty
        /// collection when that length is unreadable or above 2, or when the frame ends before its
        /// elements.
        /// </summary>
        public StringCollection ShowDecoded(string st, bool isUI)
        {
            int len;
            string decoded;
            int element = 0;
            int i = 0;
            int count = 0;
            StringCollection strings = new StringCollection();
            // A new table is made on every call, so positions from an earlier frame never mix with
            // those of the current one. It has room for 50 elements.
            this.SelPos = new int[50, 2];
            int skipLen = 15;
            int crfLen = 0;
            int error = 0;
            if (isUI)
            {
                skipLen = 12;
            }
            try
            {
                crfLen = byte.Parse(st.Substring(skipLen, 2), NumberStyles.HexNumber);
            }
            catch
            {
                // A missing or non-hex length returns the empty collection instead of throwing.
                return strings;
            }
            int start = ((crfLen * 3) + skipLen) + 6;
            if ((crfLen > 2) || (st.Length < start))
            {
                return strings;
            }
            // When the text ends exactly at start, the element text is empty, the buffer has no
            // bytes, and the result is an empty collection with no marker.
            string elements = st.Substring(start);
            // n bytes written as pairs with single spaces take 3n - 1 characters, so (3n - 1 + 1)
            // / 3 = n. A trailing space gives (3n + 1) / 3 = n as well.
            byte[] buffer = new byte[(elements.Length + 1) / 3];
            // Stops at Length - 1 so that a final pair with no trailing space is still parsed; a
            // trailing partial character is ignored.
            for (i = 0; i < (elements.Length - 1); i += 3)
            {
                // A non-hex pair throws FormatException out of this method; only the length parse
                // above is guarded.
                buffer[count++] = byte.Parse(elements.Substring(i, 2), NumberStyles.HexNumber);
            }
            // Each pass decodes one element and moves forward by its size. The walk ends when
            // DecodeElement returns 0 or sets error. error is checked after the call, so the
            // element that set it is not added inside the loop.
            for (i = 0; ((len = this.DecodeElement(buffer, i, out decoded, ref error)) > 0) && (error == 0); i += len)
            {
                // Converts the byte offset back to a character position in the hex text, counted
                // from where the elements start. The width counts 3 characters per byte minus the
                // final space.
                this.SelPos[element, 0] = (i * 3) + start;
                // Example: with start 24, an element at byte 2 of size 4 starts at character 30
                // and is 11 characters wide.
                this.SelPos[element, 1] = (len * 3) - 1;
                element++;
                strings.Add(decoded);
            }
            // decoded holds the partial text of the element that failed, so it is still listed
            // before the marker.
            if (error != 0)
            {
                strings.Add(decoded);
                strings.Add("Packet Incomplete !");
            }
            return strings;
        }

        public string Decode(string st)
        {
            // GetBrace and ControlField each parse the control byte again. Since all three read
            // the same characters, they agree on the frame kind.
            string openBrace = this.GetBrace(st, true);
            string closeBrace = this.GetBrace(st, false);
            switch (this.ControlField(st))
            {
                case eControlField.I:
                    return " I" + openBrace + this.GetNS(st) + "/" + this.GetNR(st) + closeBrace + " " + this.GetMessageType(st, false);

                case eControlField.RR:
                    return "RR" + openBrace + this.GetNR(st) + closeBrace;

                case eControlField.RNR:
                    return "RNR" + openBrace + this.GetNR(st) + closeBrace;

                case eControlField.REJ:
                    return "REJ" + openBrace + this.GetNR(st) + closeBrace;

                case eControlField.SABME:
                    return "SABME";

                case eControlField.DM:
                    return "DM";

                case eControlField.UI:
                    return "UI" + openBrace + this.GetNS(st) + "/" + this.GetNR(st) + closeBrace + " " + this.GetMessageType(st, true);

                case eControlField.DISC:
                    return "DISC";

                case eControlField.UA:
                    return "UA";

                case eControlField.FRMR:
                    return "FRMR";

                case eControlField.XID:
                    return "XID";
            }
            return "?? Frame";
        }

        private string GetBrace(string st, bool start)
        {
            byte ctrl;
            eControlField field = this.ControlField(st);
            if (field <= eControlField.REJ)
            {
                // Text shorter than 11 characters has no second control byte, so curly brackets
                // mark the bit as unknown.
                if (st.Length < 11)
                {
                    if (!start)
                    {
                        return "}";
                    }
                    return "{";
                }
                try
                {
                    byte ctrl2 = byte.Parse(st.Substring(9, 2), NumberStyles.HexNumber);
                    if (start)
                    {
                        if ((ctrl2 & 0x01) == 0x01)
                        {
                            return "[";
                        }
                        return "(";
                    }
                    if ((ctrl2 & 0x01) == 0x01)
                    {
                        return "]";
                    }
                    return ")";
                }
                catch
                {
                    if (start)
                    {
                        return "{";
                    }
                    return "}";
                }
            }
            if (field <= eControlField.XID)
            {
                if (st.Length < 8)
                {
                    if (!start)
                    {
                        return "}";
                    }
                    return "{";
                }
                // No guard is needed here: field is not INVALID, so ControlField already parsed
                // these same two characters without error.
                ctrl = byte.Parse(st.Substring(6, 2), NumberStyles.HexNumber);
                if (start)
                {
                    if ((ctrl & 0x10) == 0x10)
                    {
                        return "[";
                    }
                    return "(";
                }
                if ((ctrl & 0x10) == 0x10)
                {
                    return "]";
                }
                return ")";
            }
            return "";
        }

        /// <summary>
        /// Returns the call reference in angle brackets followed by the layer-3 message name. The
        /// top bit of the reference is masked off, so 0x81 prints as "&lt;01&gt; ". A two-byte
        /// reference masks only its first byte, so 0x80 0x05 prints as "&lt;0005&gt; ".
        /// </summary>
        private string GetMessageType(string st, bool isUI)
        {
            string str;
            int skipLen = 15;
            byte crfLen = 0;
            if (isUI)
            {
                skipLen = 12;
            }
            try
            {
                crfLen = byte.Parse(st.Substring(skipLen, 2), NumberStyles.HexNumber);
                if (crfLen == 1)
                {
                    byte callRef = byte.Parse(st.Substring(skipLen + 3, 2), NumberStyles.HexNumber);
                    str = string.Format("<{0,2:X2}> ", callRef & 0x7f);
                }
                else if (crfLen == 2)
                {
                    byte callRef1 = byte.Parse(st.Substring(skipLen + 3, 2), NumberStyles.HexNumber);
                    byte callRef2 = byte.Parse(st.Substring(skipLen + 6, 2), NumberStyles.HexNumber);
                    str = string.Format("<{0,2:X2}", callRef1 & 0x7f) + string.Format("{0,2:X2}> ", callRef2);
                }
                else
                {
                    // Length 0 and lengths above 2 print this text with no brackets or trailing
                    // space. The message type is still looked up, at skipLen + 3 when the length
                    // is 0.
                    str = "call ref to long";
                }
            }
            catch
            {
                // A length or reference that cannot be read gives a fixed placeholder reference,
                // and the message type is not looked up.
                return "<ff>UNKNOWN L3 COMMAND";
            }
            try
            {
                // The message type sits after the length byte and crfLen reference bytes. For
                // example, with offset 15 and length 1 it is at character 21.
                switch (byte.Parse(st.Substring(((crfLen * 3) + skipLen) + 3, 2), NumberStyles.HexNumber))
                {
                    case 1:
                        return (str + "ALERT");

                    case 2:
                        return (str + "CALL PROCEEDING");

                    case 3:
                        return (str + "PROGRESS");

                    case 5:
                        return (str + "SETUP");

                    case 7:
                        return (str + "CONNECT");

                    case 13:
                        return (str + "SETUP ACKNOWLEDGE");

                    case 15:
                        return (str + "CONNECT ACKNOWLEDGE");

                    case 0x20:
                        return (str + "INFO");

                    case 0x21:
                        return (str + "SUSPEND REJECT");

                    case 0x22:
                        return (str + "RESUME REJECT");

                    case 0x24:
                        return (str + "HOLD");

                    case 0x25:
                        return (str + "SUSPEND");

                    case 0x26:
                        return (str + "RESUME");

                    case 0x28:
                        return (str + "HOLD ACKNOWLEDGE");

                    case 0x2d:
                        return (str + "SUSPEND ACKNOWLEDGE");

                    case 0x2e:
                        return (str + "RESUME ACKNOWLEDGE");

                    case 0x30:
                        return (str + "HOLD REJECT");

                    case 0x31:
                        return (str + "RETRIEVE");

                    case 0x33:
                        return (str + "RETRIEVE ACKNOWLEDGE");

                    case 0x37:
                        return (str + "RETRIEVE REJECT");

                    case 0x45:
                        return (str + "DISCONNECT");

                    case 0x46:
                        return (str + "RESTART");

                    case 0x4d:
                        return (str + "RELEASE");

                    case 0x4e:
                        return (str + "RESTART ACKNOWLEDGE");

                    case 0x5a:
                        return (str + "RELEASE COMPLETE");

                    case 0x60:
                        return (str + "SEGMENT");

                    case 0x62:
                        return (str + "FACILITY");

                    case 0x64:
                        return (str + "REGISTER");

                    case 0x6e:
                        return (str + "NOTIFY");

                    case 0x75:
                        return (str + "STATUS ENQUIRY");

                    case 0x79:
                        return (str + "CONGESTION CONTROL");

                    case 0x7b:
                        return (str + "INFORMATION");

                    case 0x7d:
                        return (str + "STATUS");
                }
                // Unlisted message type values end here, still preceded by the reference text.
                return (str + "UNKNOWN L3 COMMAND");
            }
            catch
            {
                // Reached when the text ends before the message type byte or that byte is not hex.
                return (str + "UNKNOWN L3 COMMAND");
            }
        }

        /// <summary>
        /// Returns the control byte at character 6 shifted right by one, as two hex digits; for
        /// example, 0x0A gives "05". Text that is short or not hex gives "??".
        /// </summary>
        private string GetNS(string st)
        {
            if (st.Length < 8)
            {
                return "??";
            }
            try
            {
                byte ns = (byte) (byte.Parse(st.Substring(6, 2), NumberStyles.HexNumber) >> 1);
                return string.Format("{0,2:X2}", ns);
            }
            catch
            {
                return "??";
            }
        }

        private string GetNR(string st)
        {
            if (st.Length < 11)
            {
                return "??";
            }
            try
            {
                byte nr = (byte) (byte.Parse(st.Substring(9, 2), NumberStyles.HexNumber) >> 1);
                string str = string.Format("{0,2:X2}", nr);
                if (str.StartsWith(" "))
                {
                    return ("0" + str.Substring(1, 1));
                }
                return str;
            }
            catch
            {
                return "??";
            }
        }

        private eControlField ControlField(string st)
        {
            try
            {
                byte ctrl = byte.Parse(st.Substring(6, 2), NumberStyles.HexNumber);
                if ((ctrl & 1) == 0)
                {
                    return eControlField.I;
                }
                switch (ctrl & 0xef)
                {
                    case 1:
                        return eControlField.RR;

                    case 3:
                        return eControlField.UI;

                    case 5:
                        return eControlField.RNR;

                    case 9:
                        return eControlField.REJ;

                    case 15:
                        return eControlField.DM;

                    case 0x43:
                        return eControlField.DISC;

                    case 0x63:
                        return eControlField.UA;

                    case 0x6f:
                        return eControlField.SABME;

                    case 0x87:
                        return eControlField.FRMR;

                    case 0xaf:
                        return eControlField.XID;
                }
                return eControlField.INVALID;
            }
            catch
            {
                return eControlField.INVALID;
            }
        }

        /// <summary>
        /// GetBrace compares these values with &lt;=. So I, RR, RNR and REJ must stay first,
        /// followed by the one-byte-control kinds up to XID, with INVALID last.
        /// </summary>
        private enum eControlField
        {
            I,
            RR,
            RNR,
            REJ,
            SABME,
            DM,
            UI,
            DISC,
            UA,
            FRMR,
            XID,
            INVALID
        }

        private enum eDirection
        {
            Transmit,
            Receive
        }
    }
}
