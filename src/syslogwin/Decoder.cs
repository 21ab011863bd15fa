/*
 * Turns one line of ISDN D-channel frame bytes, written as hex pairs each followed by one
 * separator character, into readable text. Decode gives a one-line summary. ControlField
 * classifies the LAPD control octet, GetBrace, GetNS and GetNR add the poll/final marker and the
 * sequence numbers, and GetMessageType adds the Q.931 call reference and message name. ShowDecoded
 * takes the bytes after the message type into an array and walks it with DecodeElement, which
 * passes one-octet elements to SingleByteIE and the others to MultiByteIE and its helpers
 * DumpCause, DumpNumber and DumpMsg. Byte n of the line starts at column 3n, and decoding errors
 * come back through a ref int flag rather than as exceptions.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Specialized;

namespace syslogwin {
    public class Decoder {
        /// <summary>
        /// Rebuilt by each ShowDecoded call. Row n holds the start column and the character width
        /// of the nth decoded element, with room for 50 rows.
        /// </summary>
        private int[,] SelPos;
        private string[] Last2 = new string[2];
        private string[] Last4 = new string[4];


        /// <summary>
        /// idx points at the length octet of a cause element. The text starts with a space so it
        /// reads after the "Cause:" prefix. error is set to 1 when the length is under 2 or a read
        /// runs off the array, and then the text may be only that space. Example: bytes 02 82 9F
        /// give location 2 and cause 0x1F = 31, so " Normal, unspecified, Location: Public network
        /// serving local user".
        /// </summary>
        private string DumpCause(byte[] ba, int idx, ref int error) {
            string decoded = " ";
            error = 0;
            try {
                if (idx > ba.Length) {
                    error = 1;
                    return decoded;
                }
                int len = ba[idx++]; // Cause Length
                if (len < 2) {
                    error = 1;
                    return decoded;
                }
                int location = ba[idx] & 0x0F; // the location is in the low nibble of octet 3
                // Bit 8 clear means octet 3a follows octet 3, so idx moves onto it and the cause
                // value is still read at idx + 1.
                if ((ba[idx] & 0x80) == 0x00)
                    idx++;	// skip extension bytes

                // Only the low seven bits are the cause value, because bit 8 is the extension bit.
                // Values with no case read as "Unknown cause value" rather than failing.
                switch (ba[idx + 1] & 0x7F) {
                    case 1: decoded += "Unallocated (unassigned) number"; break;
                    case 2: decoded += "No route to specified transit network"; break;
                    case 3: decoded += "No route to destination"; break;
                    case 6: decoded += "Channel Unacceptable"; break;
                    case 7: decoded += "Call awarded and being delivered in an established channel"; break;
                    case 16: decoded += "Normal call clearing"; break;
                    case 17: decoded += "User busy"; break;
                    case 18: decoded += "No user responding"; break;
                    case 19: decoded += "No answer from user (user alerted)"; break;
                    case 21: decoded += "Call Rejected"; break;
                    case 22: decoded += "Number changed"; break;
                    case 26: decoded += "Non selected user clearing"; break;
                    case 27: decoded += "Destination out of order"; break;
                    case 28: decoded += "Invalid number format"; break;
                    case 29: decoded += "facility rejected"; break;
                    case 30: decoded += "Response to status enquiry"; break;
                    case 31: decoded += "Normal, unspecified"; break;
                    case 34: decoded += "No circuit/channel available"; break;
                    case 38: decoded += "Network out of order"; break;
                    case 41: decoded += "Temporary failure"; break;
                    case 42: decoded += "Switching equipment congestion"; break;
                    case 43: decoded += "Access information discarded"; break;
                    case 44: decoded += "Requested circuit/channel not available"; break;
                    case 45: decoded += "Pre-empted"; break;
                    case 47: decoded += "Resources unavailable, unspecified"; break;
                    case 49: decoded += "Quality of service unavailable"; break;
                    case 50: decoded += "Requested facility not subscribed"; break;
                    case 52: decoded += "Outgoing calls barred"; break;
                    case 54: decoded += "Incoming calls barred"; break;
                    case 57: decoded += "Bearer capability not authorised"; break;
                    case 58: decoded += "Bearer capability not presently available"; break;
                    case 63: decoded += "Service or option not available, unspecified"; break;
                    case 65: decoded += "Bearer capability not implemented"; break;
                    case 66: decoded += "Channel type not implemented"; break;
                    case 69: decoded += "Requested facility not implemented"; break;
                    case 70: decoded += "Only restricted digital information bearer capability is available"; break;
                    case 79: decoded += "Service or option not implemented, unspecified"; break;
                    case 81: decoded += "Invalid call reference value"; break;
                    case 82: decoded += "Identified channel does not exist"; break;
                    case 83: decoded += "A suspended call exists, but this call identity does not"; break;
                    case 84: decoded += "Call identity in use"; break;
                    case 85: decoded += "No call suspended"; break;
                    case 86: decoded += "Call having the requested call identity has been cleared"; break;
                    case 88: decoded += "Incompatible destination"; break;
                    case 91: decoded += "Invalid transit network selection"; break;
                    case 95: decoded += "Invalid message, unspecified"; break;
                    case 96: decoded += "Mandatory information element is missing"; break;
                    case 97: decoded += "Message type nonexistent or not implemented"; break;
                    case 98: decoded += "Message not compatible with call state or message type nonexistent or not implemented"; break;
                    case 99: decoded += "Information element nonexistent or not implemented"; break;
                    case 100: decoded += "Invalid information element contents"; break;
                    case 101: decoded += "Message not compatible with call state"; break;
                    case 102: decoded += "Recovery on timer expiry"; break;
                    case 111: decoded += "Protocol error, unspecified"; break;
                    case 127: decoded += "Interworking, unspecified"; break;
                    default: decoded += "Unknown cause value"; break;
                }
                // The location text is added only for causes other than 16 and only when bits 2 to
                // 4 of the location are not all zero. A location with no matching case adds
                // nothing.
                if ((ba[idx + 1] & 0x7F) != 0x10 && (location & 0x0E) != 0)
                    switch (location) {
                        case 2: decoded += ", Location: Public network serving local user"; break;
                        case 3: decoded += ", Location: Transit network"; break;
                        case 4: decoded += ", Location: Public network serving remote user"; break;
                        case 5: decoded += ", Location: Private network serving remote user"; break;
                        case 7: decoded += ", Location: International network"; break;
                        case 10: decoded += ", Location: Network beyond interworking point"; break;
                    }

            }
            catch {
                // Any read past the end lands here, and the text built so far is still returned
                // with error set.
                error = 1;
            }
            return decoded;
        }

        /// <summary>
        /// Decodes a party number element whose length octet is at idx. Extension octets 3a and 3b
        /// are present only while the octet before them has bit 8 clear. Each one moves idx forward
        /// and takes one from len, so the digits always run from idx + 1 for len - 1 bytes.
        /// Example: 05 81 31 32 33 34 gives len 5, type Unknown and no extensions, then the four
        /// ASCII digits, so the result is Unknown followed by "1234" in quotes.
        /// </summary>
        private string DumpNumber(byte[] ba, int idx, ref int error) {
            string decoded = " ";
            // The type octet just before the length is checked so that only a redirecting number
            // (0x74) reads a redirect reason. MultiByteIE always passes its type offset plus one,
            // so idx - 1 is in range.
            bool RedirNumber = (ba[idx - 1] == 0x74);

            error = 0;
            try {
                if (idx > ba.Length) {
                    error = 1;
                    return decoded;
                }
                // len counts every octet after the length byte: octet 3, any extension octets and
                // the digits.
                int len = ba[idx++]; // Number length

                // Bits 5 to 7 of octet 3 give the type of number. The values 0x30, 0x50, 0x60 and
                // 0x70 all read as Undefined.
                switch (ba[idx] & 0x70) {
                    case 0x00: decoded += "Unknown"; break;
                    case 0x10: decoded += "International"; break;
                    case 0x20: decoded += "National"; break;
                    case 0x40: decoded += "Subscriber"; break;
                    default: decoded += "Undefined"; break;
                }

                if ((ba[idx] & 0x80) == 0x00) { //  in 3rd octet if bit 8 is 0
                    idx++;
                    len--;
                    // A presentation field (mask 0x60) equal to 0x20 means restricted. Any
                    // screening value in the low two bits other than 3 is reported as
                    // user-provided.
                    if ((ba[idx] & 0x60) == 0x20) decoded += ", Presentation-restricted";
                    if ((ba[idx] & 0x03) != 0x03) decoded += ", User-provided";
                }


                // When octet 3 had bit 8 set, idx still points at it, so this test fails again and
                // no octet 3b is read.
                if ((ba[idx] & 0x80) == 0x00) { // 4th octet
                    idx++;
                    len--;
                    if (RedirNumber) {
                        decoded += ", Redirecting Reason: ";
                        // Only the low four bits carry the reason, and codes with no case read as
                        // Reserved.
                        switch (ba[idx] & 0x0F) {
                            case 0x00:
                                decoded += "Unknown";
                                break;
                            case 0x01:
                                decoded += "CF busy";
                                break;
                            case 0x02:
                                decoded += "CF no reply";
                                break;
                            case 0x04:
                                decoded += "Call deflection";
                                break;
                            case 0x09:
                                decoded += "Called DTE out of order";
                                break;
                            case 0x0A:
                                decoded += "CF by the called DTE";
                                break;
                            case 0x0F:
                                decoded += "CF unconditional";
                                break;
                            default:
                                decoded += "Reserved";
                                break;
                        }
                    }
                }

                // At least one digit byte must remain after the extension octets are counted. With
                // len of 1 or less only the type and flags are shown.
                if (len > 1)
                    decoded += " \"" + Encoding.ASCII.GetString(ba, (int)idx + 1, (int)len - 1) + "\"";
            }
            catch {
                error = 1;
            }
            return decoded;
        }

        /// <summary>
        /// Hex dump of an element body. ba[idx] is the length octet, and that many following bytes
        /// are added as " XX". If the stated length runs past the array, the dump stops at the last
        /// byte present and error is set, which ShowDecoded reports as an incomplete packet.
        /// Example: 03 A1 83 81 gives " A1 83 81".
        /// </summary>
        private string DumpMsg(byte[] ba, int idx, ref int error) {
            string decoded = "";
            error = 0;
            try {
                if (idx > ba.Length) {
                    error = 1;
                    return decoded;
                }
                // The bound is the element's own length octet, not the array size, so the offset
                // check below is what keeps the reads inside ba.
                for (int i = 0; i < ba[idx]; i++) {
                    int offset = i + idx + 1;
                    if (offset >= ba.Length) {
                        error = 1;
                        break;
                    }
                    decoded += string.Format(" {0,2:X2}", (byte)ba[offset]);
                }
            }
            catch {
                error = 1;
            }
            return decoded;
        }

        /// <summary>
        /// Single-octet elements have bit 8 set, and the high nibble picks the kind. For shift, bit
        /// 4 clear chooses locking over non-locking and the low three bits give the codeset.
        /// </summary>
        private string SingleByteIE(byte b) {
            // The low nibble is not read for Reserved and Repeat Indicator. A high nibble with no
            // case (0xC0, 0xE0 or 0xF0) falls to the default.
            switch (b & 0xF0) {
                case 0x80: return "Reserved";
                case 0x90:  // shift
                    if ((b & 0x08) == 0)
                        return string.Format("Locking Shift to Codeset {0:d}", (byte)(b & 0x07));
                    else
                        return string.Format("Non Locking Shift to Codeset {0:d}", (byte)(b & 0x07));
                case 0xA0: // sending complete
                    // Only bit 1 separates the two texts, so 0xA1 reads as Sending Complete and
                    // 0xA0 as More Data.
                    if ((b & 0x01) == 0)
                        return "More Data";
                    else return "Sending Complete";
                case 0xB0: // congestion level
                    // Only a low nibble of 0xF counts as not ready, and every other level reads as
                    // ready.
                    if ((b & 0x0F) == 0x0F)
                        return "Congestion level: Receiver no Ready";
                    else
                        return "Congestion level: Receiver Ready";
                case 0xD0:
                    return "Repeat Indicator (not for ETSI)";
                default:
                    return string.Format("Unknow Single Byte IE: {0,2:X2}", b);
            }
        }

        /// <summary>
        /// idx points at the element's type octet and the next octet is its length, so len is the
        /// whole element size: the contents plus two. len is 0 when no length octet exists, and
        /// that ends the walk in ShowDecoded. Known layouts are put into words only when the length
        /// fits them, and otherwise the body is hex-dumped by DumpMsg. Reads past the array in the
        /// directly decoded cases throw to DecodeElement, which catches them.
        /// </summary>
        private string MultiByteIE(byte[] ba, int idx, out int len, ref int error) {
            if (ba.Length > idx + 1)
                len = (int)(ba[idx + 1]) + 2;
            else
                len = 0;

            switch (ba[idx]) {

                // Decoded by type alone. len is still set from the length octet, so the walk steps
                // over the body.
                case 0x00:
                    return ("Segemented message:");

                case 0x04: // bearer capability
                    // Bits 1 to 5 of octet 3 give the transfer capability, and an unlisted value
                    // leaves just the prefix. Example: 04 03 80 90 A3 has len 5 and 0x80 & 0x1F =
                    // 0, so Speech.
                    if (len >= 5) {
                        string decoded = "Bearer capability: ";

                        switch (ba[idx + 2] & 0x1F) {
                            case 0x00: decoded += "Speech"; break;
                            case 0x08: decoded += "Unrestricted Digital Information"; break;
                            case 0x09: decoded += "Restricted Digital Information"; break;
                            case 0x10: decoded += "3.1 kHz Audio"; break;
                            case 0x18: decoded += "Video"; break;
                        }
                        error = 0;
                        return decoded;
                    }
                    else return "Bearer capability:" + DumpMsg(ba, idx + 1, ref error);

                case 0x08:
                    return ("Cause:" + DumpCause(ba, idx + 1, ref error));

                case 0x10:
                    return ("Call identity:" + DumpMsg(ba, idx + 1, ref error));

                case 0x14:
                    return ("Call state:" + DumpMsg(ba, idx + 1, ref error));

                case 0x18: // channel identification
                    // A three-byte element with bit 6 of octet 3 clear is read as a
                    // basic-interface channel from its low two bits. A longer element with bit 6
                    // set and octet 4 equal to 0x83 takes the channel number from the low six bits
                    // of octet 5. Example: 18 03 A9 83 81 has len 5, and 0xA9 has bit 6 set, so
                    // the result is "#1".
                    if (len == 3 && (ba[idx + 2] & 0x20) == 0) {
                        string decoded = "Channel Identification: ";
                        switch (ba[idx + 2] & 0x03) {
                            case 0x00: decoded += "No Channel"; break;
                            case 0x01: decoded += "B1"; break;
                            case 0x02: decoded += "B2"; break;
                            case 0x03: decoded += "Any Channel"; break;
                        }
                        return decoded;
                    }
                    else if (len >= 5 && (ba[idx + 2] & 0x20) == 0x20 && ba[idx + 3] == 0x83)
                        return "Channel Identification: #" + ((ba[idx + 4] & 0x3F).ToString());
                    else
                        return ("Channel identification:" + DumpMsg(ba, idx + 1, ref error));

                case 0x1C:
                    return ("Facility:" + DumpMsg(ba, idx + 1, ref error));

                case 0x1E: // progress indicator
                    // Only a four-byte element is decoded, and the description comes from octet 4
                    // with bit 8 removed. A description with no case leaves just the prefix.
                    if (len == 4) {
                        string decoded = "Progress indicator: ";
                        switch (ba[idx + 3] & 0x7F) {
                            case 0x01:
                                decoded += "Not end-to-end ISDN, further info may be available in-band";
                                break;
                            case 0x02:
                                decoded += "Destination address is non-ISDN";
                                break;
                            case 0x03:
                                decoded += "Origination address is non-ISDN";
                                break;
                            case 0x04:
                                decoded += "Call has returned to the ISDN";
                                break;
                            case 0x05:
                                decoded += "Interworking has occured";
                                break;
                            case 0x08:
                                decoded += "In-band information or an appropriate pattern is now available";
                                break;
                        }
                        return decoded;
                    }
                    else return "Progress indicator:" + DumpMsg(ba, idx + 1, ref error);

                case 0x20:
                    return ("Network-specific facilities:" + DumpMsg(ba, idx + 1, ref error));

                case 0x27:
                    return ("Notification indicator:" + DumpMsg(ba, idx + 1, ref error));

                case 0x28:
                    return ("Display:" + DumpMsg(ba, idx + 1, ref error));

                case 0x29: // dati/time
                    // Six content bytes give year, month, day, hour, minute and second as binary
                    // numbers, each printed as two decimal digits. Five content bytes leave out
                    // the seconds, and any other length is hex-dumped.
                    if (len == 8)
                        return String.Format("Date/time: {0:D2}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", ba[idx + 2], ba[idx + 3], ba[idx + 4], ba[idx + 5], ba[idx + 6], ba[idx + 7]);
                    else if (len == 7)
                        return String.Format("Date/time: {0:D2}-{1:D2}-{2:D2} {3:D2}:{4:D2}", ba[idx + 2], ba[idx + 3], ba[idx + 4], ba[idx + 5], ba[idx + 6]);
                    else return ("Date/time:" + DumpMsg(ba, idx + 1, ref error));

                case 0x2C:
                    return ("Keypad facility:" + DumpMsg(ba, idx + 1, ref error));

                case 0x32:
                    return ("Information Request:" + DumpMsg(ba, idx + 1, ref error));

                case 0x34:
                    return ("Signal:" + DumpMsg(ba, idx + 1, ref error));

                case 0x36:
                    return ("Switchhook:" + DumpMsg(ba, idx + 1, ref error));

                case 0x38:
                    return ("Feature Activation:" + DumpMsg(ba, idx + 1, ref error));

                case 0x39:
                    return ("Feature Indication:" + DumpMsg(ba, idx + 1, ref error));

                case 0x40:
                    return ("Information rate:" + DumpMsg(ba, idx + 1, ref error));

                case 0x42:
                    return ("End-to-end transit delay:" + DumpMsg(ba, idx + 1, ref error));

                case 0x43:
                    return ("Transit delay selection and indication:" + DumpMsg(ba, idx + 1, ref error));

                case 0x44:
                    return ("Packet layer binary parameters:" + DumpMsg(ba, idx + 1, ref error));

                case 0x45:
                    return ("Packet layer window size:" + DumpMsg(ba, idx + 1, ref error));

                case 0x46:
                    return ("Packet size:" + DumpMsg(ba, idx + 1, ref error));

                case 0x47:
                    return ("Closed user group:" + DumpMsg(ba, idx + 1, ref error));

                case 0x4A:
                    return ("Reverse charge indication:" + DumpMsg(ba, idx + 1, ref error));

                case 0x4C:
                    // All number elements share DumpNumber, which looks back at this type octet to
                    // tell the redirecting number apart.
                    return ("Connected Number:" + DumpNumber(ba, idx + 1, ref error));

                case 0x6C:
                    return ("Calling party number:" + DumpNumber(ba, idx + 1, ref error));

                case 0x6D:
                    return ("Calling party subaddress:" + DumpMsg(ba, idx + 1, ref error));

                case 0x70:
                    return ("Called party number:" + DumpNumber(ba, idx + 1, ref error));

                case 0x71:
                    return ("Called party subaddress:" + DumpMsg(ba, idx + 1, ref error));

                case 0x74:
                    return ("Redirecting number:" + DumpNumber(ba, idx + 1, ref error));

                case 0x76:
                    return ("Redirection Number:" + DumpMsg(ba, idx + 1, ref error));

                case 0x78:
                    return ("Transit network selection:" + DumpMsg(ba, idx + 1, ref error));

                case 0x79:
                    return ("Restart indicator:" + DumpMsg(ba, idx + 1, ref error));

                case 0x7C: // low layer compatibility
                    return ("Low layer compatibility:" + DumpMsg(ba, idx + 1, ref error));

                case 0x7D:
                    // The service is read from octet 4 with bit 8 masked. Unlike the other decoded
                    // cases, an unmatched value still gets a default text.
                    if (len >= 4) {
                        string decoded = "High layer compatibility: ";
                        switch (ba[idx + 3] & 0x7F) {
                            case 0x01: decoded += "Telephony"; break;
                            case 0x04: decoded += "Fax Group 2/3"; break;
                            case 0x21: decoded += "Fax Group 4 Class I"; break;
                            case 0x24: decoded += "Fax Group 4 Class II and III"; break;
                            default: decoded += "Something very exotic..."; break;
                        }
                        return decoded;
                    }
                    else return ("High layer compatibility:" + DumpMsg(ba, idx + 1, ref error));

                case 0x7E:
                    return ("User-user:" + DumpMsg(ba, idx + 1, ref error));

                case 0x7F:
                    return ("Escape for extension:" + DumpMsg(ba, idx + 1, ref error));

                // Unknown types still return the len computed above, so the walk steps over them
                // and goes on.
                default:
                    return ("Unknown Multi Byte Information Element!");
            }
        }

        /// <summary>
        /// Returns the size in bytes of the element at idx, or 0 to end the walk, and puts its text
        /// in decoded. Bit 8 set marks a one-octet element, and any other byte starts a
        /// type-length-value element. The result is 0 past the end of the array, when no length
        /// octet follows the type, or when the element claims more bytes than remain, and in that
        /// last case error is also set.
        /// </summary>
        private int DecodeElement(byte[] ba, int idx, out string decoded, ref int error) {
            int len;
            string decstr;

            if (idx >= ba.GetLength(0))
            {
                decstr = " ";
                len = 0;
            }
            else if ((ba[idx] & 0x80) == 0x80)
            {	// single byte information element
                decstr = SingleByteIE(ba[idx]);
                len = 1;
            }
            else // multi byte information element
                try {
                    decstr = MultiByteIE(ba, idx, out len, ref error);
                }
                catch (IndexOutOfRangeException) { // the element states more bytes than are left
                    decstr = " ";
                    len = 0;
                    error = 1;
                }

            decoded = decstr;
            return len;
        }

        public StringCollection ShowDecoded(string st, bool isUI) {
            // A fresh table for each call, so positions from an earlier line never mix with this
            // one.
            SelPos = new int[50, 2];
            string decoded;
            int len;
            int n = 0;

            int i = 0;
            int d = 0;

            StringCollection TheList = new StringCollection();
            int SkipLen = 15;

            byte L2Len = 0;
            int errors = 0;
            if (isUI) SkipLen = 12;

            try  {
                L2Len = byte.Parse(st.Substring(SkipLen, 2), System.Globalization.NumberStyles.HexNumber);
            }
            catch {
                return TheList;
            }
            int L3Start = L2Len * 3 + SkipLen + 6;
            if (L2Len > 2 || st.Length < L3Start) {
                // msc not yet supported; a frame that ends with its message type has no elements
                return TheList;
            }
            string CppMessage = st.Substring(L3Start);

            byte[] ba;
            // (Length + 1) / 3 counts the final pair whether or not a separator follows it. "08
            // 01" (length 5) and "08 01 " (length 6) both give 2.
            ba = new byte[(CppMessage.Length + 1) / 3];
            // Each byte is three characters. A final pair with no trailing separator still gets
            // parsed because the loop stops at Length - 1.
            for (i = 0; i < CppMessage.Length - 1; i += 3)
                ba[d++] = byte.Parse(CppMessage.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);

            // i was a column index above, and from here on it is a byte index into ba.
            i = 0;

            // errors is tested after the assignment. An element that returned a length but set the
            // flag is therefore not added inside the loop, and the block below adds it instead.
            while ((len = DecodeElement(ba, i, out decoded, ref errors)) > 0 && errors == 0) {
                // Each element's column start and character width in the line are stored. For
                // example, on a line with a one-byte call reference the second element at byte 4
                // with a length of 3 gives 36 and 8.
                SelPos[n, 0] = i * 3 + L3Start;
                SelPos[n, 1] = len * 3 - 1;
                n++;
                TheList.Add(decoded);
                i += len;
            }

            if (errors != 0) {
                TheList.Add(decoded);
                TheList.Add("Packet Incomplete !");
            }
            return TheList;
        }

        public string Decode(string st) {
            string Brace;
            switch (ControlField(st)) {
                case eControlField.I:
                    Brace = GetBrace(st, true);
                    st = " I" + Brace + GetNS(st) + "/" + GetNR(st) + GetBrace(st, false) + " " + GetMessageType(st, false);
                    break;
                case eControlField.RR:
                    Brace = GetBrace(st, true);
                    st = "RR" + Brace + GetNR(st) + GetBrace(st, false);
                    break;
                case eControlField.RNR:
                    Brace = GetBrace(st, true);
                    st = "RNR" + Brace + GetNR(st) + GetBrace(st, false);
                    break;
                case eControlField.REJ:
                    Brace = GetBrace(st, true);
                    st = "REJ" + Brace + GetNR(st) + GetBrace(st, false);
                    break;
                case eControlField.SABME:
                    st = "SABME";
                    break;
                case eControlField.DM:
                    st = "DM";
                    break;
                case eControlField.UI:
                    Brace = GetBrace(st, true);
                    st = "UI" + Brace + GetNS(st) + "/" + GetNR(st) + GetBrace(st, false) + " " + GetMessageType(st, true);
                    break;
                case eControlField.DISC:
                    st = "DISC";
                    break;
                case eControlField.UA:
                    st = "UA";
                    break;
                case eControlField.FRMR:
                    st = "FRMR";
                    break;
                case eControlField.XID:
                    st = "XID";
                    break;
                default:
                    st = "?? Frame";
                    break;
            }
            return st;
        }

        private string GetBrace(string st, bool start) {
            switch (ControlField(st)) {
                case eControlField.I:
                case eControlField.RR:
                case eControlField.RNR:
                case eControlField.REJ:
                    if (st.Length < 11) {
                        if (start) return "{";
                        else return "}";
                    }
                    try {
                        byte b = byte.Parse(st.Substring(9, 2), System.Globalization.NumberStyles.HexNumber);
                        if (start) {
                            if ((b & 0x01) == 0x01)
                                return "[";
                            else
                                return "(";
                        }
                        else {
                            if ((b & 0x01) == 0x01)
                                return "]";
                            else
                                return ")";
                        }
                    }
                    catch {
                        if (start) return "{";
                        else return "}";
                    }
                case eControlField.SABME:
                case eControlField.DM:
                case eControlField.UI:
                case eControlField.DISC:
                case eControlField.UA:
                case eControlField.FRMR:
                case eControlField.XID:
                    if (st.Length < 8) {
                        if (start) return "{";
                        else return "}";
                    }

                    // Needs no try block, because ControlField has just parsed these same two
                    // characters or this case would not have been reached.
                    byte c = byte.Parse(st.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
                    if (start) {
                        if ((c & 0x10) == 0x10)
                            return "[";
                        else
                            return "(";
                    }
                    else {
                        if ((c & 0x10) == 0x10)
                            return "]";
                        else
                            return ")";
                    }
                default:
                    return "";
            }
        }

        private string GetMessageType(string st, bool isUI) {
            string L2Header;
            byte CrfLen;
            int SkipLen = 15;
            if (isUI) SkipLen = 12;
            try {
                CrfLen = byte.Parse(st.Substring(SkipLen, 2), System.Globalization.NumberStyles.HexNumber);

                // Now we have L2 Header length, so we can get the message type
                // actual message type is 3 for call ref len 1 and 4 for call ref len 2
                // lets get the call reference as well

                if (CrfLen == 0x01) {
                    // Bit 8, the call reference flag, is removed, so 0x81 and 0x01 print the same.
                    byte callRef = byte.Parse(st.Substring(SkipLen + 3, 2), System.Globalization.NumberStyles.HexNumber);
                    L2Header = string.Format("<{0,2:X2}> ", callRef & 0x7F);
                }
                else if (CrfLen == 0x02) {
                    byte callRef1 = byte.Parse(st.Substring(SkipLen + 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte callRef2 = byte.Parse(st.Substring(SkipLen + 6, 2), System.Globalization.NumberStyles.HexNumber);
                    // Only the first byte has its top bit masked, and the second is printed as
                    // read.
                    L2Header = String.Format("<{0,2:X2}", callRef1 & 0x7F) + String.Format("{0,2:X2}> ", callRef2);
                }
                else L2Header = "call ref to long";
            }
            catch {
                return ("<ff>UNKNOWN L3 COMMAND");
            }

            try {
                // For a length other than 1 or 2, CrfLen is still used to find the message type,
                // so a length of zero reads the type straight after the length byte.
                byte mesgType = byte.Parse(st.Substring(CrfLen * 3 + SkipLen + 3, 2), System.Globalization.NumberStyles.HexNumber);

                // no command header
                byte messageId = mesgType;

                switch (messageId) {
                    // call establishment message type:				
                    case 0x01: //				    00000001	ALERT sent by the called user to the network indicating 
                                //                              that called user alerting has been initiated.
                        return (L2Header + "ALERT");

                    case 0x02: //				    00000010	CALL PROCEEDING. sent by the called user or network in event
                                //                              of an incoming call being received then a call proceeding 
                                //                              message shall be sent in response to a SETUP message indicating that 
                                //                              call establishment has been initiated. This does not indicate that any
                                //                              additional call information will not be accepted.
                        return (L2Header + "CALL PROCEEDING");

                    case 0x03: //				    00000011	PROGRESS sent to indicate the progress of a call in event of 
                                //                              interworking or in relation to the provision of in-band information 
                                //                              and patterns.
                        return (L2Header + "PROGRESS");

                    case 0x05: //				    00000101	SETUP sent by the calling user to the network and by the network.
                                //                              to the called user to initiate call establishment.
                        return (L2Header + "SETUP");

                    case 0x07: //				    00000111	CONNECT sent by the called user to the network and by the network 
                                //                              to the calling user to indicate call acceptance by the called user.
                        return (L2Header + "CONNECT");

                    case 0x0d: //				    00001101	SETUP ACKNOWLEDGE sent by the called user to the network or by the 
                                //                              network to the calling user to indicate that call establishment has been
                                //                              initiated but requires more information.
                        return (L2Header + "SETUP ACKNOWLEDGE");

                    case 0x0f: //				    00001111	CONNECT ACKNOWLEDGE sent by the network to the called user and by the 
                                //                              calling user to the network to indicate that the user has been awarded 
                                //                              the call.
                        return (L2Header + "CONNECT ACKNOWLEDGE");

                    // call information phase message type

                    case 0x20: //					00100000   INFO
                        return (L2Header + "INFO");

                    case 0x21: //					00100001   SUSPEND REJECT
                        return (L2Header + "SUSPEND REJECT");

                    case 0x22: //					00100010   RESUME REJECT
                        return (L2Header + "RESUME REJECT");

                    case 0x24: //					00100100   HOLD
                        return (L2Header + "HOLD");

                    case 0x25: //					00100101   SUSPEND
                        return (L2Header + "SUSPEND");

                    case 0x26: //					00100110   RESUME
                        return (L2Header + "RESUME");

                    case 0x28: //					00101000   HOLD ACKNOWLEDGE
                        return (L2Header + "HOLD ACKNOWLEDGE");

                    case 0x2d: //					00101101   SUSPEND ACKNOWLEDGE
                        return (L2Header + "SUSPEND ACKNOWLEDGE");

                    case 0x2e: //					00101110   RESUME ACKNOWLEDGE
                        return (L2Header + "RESUME ACKNOWLEDGE");

                    case 0x30: //					00110000   HOLD REJECT
                        return (L2Header + "HOLD REJECT");

                    case 0x31: //					00110001   RETRIEVE
                        return (L2Header + "RETRIEVE");

                    case 0x33: //					00110011   RETRIEVE ACKNOWLEDGE
                        return (L2Header + "RETRIEVE ACKNOWLEDGE");

                    case 0x37: //					00110111   RETRIEVE REJECT
                        return (L2Header + "RETRIEVE REJECT");

                    // call clearing phase message type

                    case 0x45: //					01000101   DISCONNECT
                        return (L2Header + "DISCONNECT");

                    case 0x46: //					01000110   RESTART
                        return (L2Header + "RESTART");

                    case 0x4d: //					01001101   RELEASE
                        return (L2Header + "RELEASE");

                    case 0x4e: //					01001110   RESTART ACKNOWLEDGE
                        return (L2Header + "RESTART ACKNOWLEDGE");

                    case 0x5a: //					01011010   RELEASE COMPLETE
                        return (L2Header + "RELEASE COMPLETE");

                    case 0x60: //					01100000   SEGMENT
                        return (L2Header + "SEGMENT");

                    // miscellaneous message type

                    case 0x62:  //					01100010   FACILITY
                        return (L2Header + "FACILITY");

                    case 0x64:  //					01100100   REGISTER
                        return (L2Header + "REGISTER");

                    case 0x6e:  //					01101110   NOTIFY
                        return (L2Header + "NOTIFY");

                    case 0x75:  //					01110101   STATUS ENQUIRY
                        return (L2Header + "STATUS ENQUIRY");

                    case 0x79:  //					01111001   CONGESTION CONTROL
                        return (L2Header + "CONGESTION CONTROL");

                    case 0x7b:  //					01111011   INFORMATION
                        return (L2Header + "INFORMATION");

                    case 0x7d:  //					01111101   STATUS
                        return (L2Header + "STATUS");

                    default:
                        return (L2Header + "UNKNOWN L3 COMMAND");
                }
            }
            catch {
                // A line that ends before the message type keeps the call reference text and gets
                // an unknown name.
                return (L2Header + "UNKNOWN L3 COMMAND");
            }
        }

        /// <summary>
        /// N(S) is the first control octet shifted right once to drop its low frame-type bit. For
        /// example, 0x0A gives "05", and a line that is too short or not hex gives "??".
        /// </summary>
        private string GetNS(string st) {
            if (st.Length < 8) return "??";
            try {
                byte ctrl = (byte)(byte.Parse(st.Substring(6, 2), System.Globalization.NumberStyles.HexNumber) >> 1);
                string st2 = String.Format("{0,2:X2}", ctrl);
                return st2;
            }
            catch {
                return "??";
            }
        }

        /// <summary>
        /// N(R) is the second control octet at column 9 shifted right once to drop the poll/final
        /// bit. For example, 0x15 gives "0A".
        /// </summary>
        private string GetNR(string st) {
            if (st.Length < 11) return "??";
            try {
                byte ctrl = (byte)(byte.Parse(st.Substring(9, 2), System.Globalization.NumberStyles.HexNumber) >> 1);
                string st2 = String.Format("{0,2:X2}", ctrl);
                if (st2.StartsWith(" ")) return "0" + st2.Substring(1, 1);
                return st2;
            }
            catch {
                return "??";
            }
        }

        private eControlField ControlField(string st) {
            try {
                byte ctrl = byte.Parse(st.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
                if ((ctrl & 0x01) == 0x00) {
                    return eControlField.I;
                }
                switch (ctrl & (~0x10)) {
                    case 0x01:
                        return eControlField.RR;
                    case 0x05:
                        return eControlField.RNR;
                    case 0x09:
                        return eControlField.REJ;
                    case 0x6F:
                        return eControlField.SABME;
                    case 0x0F:
                        return eControlField.DM;
                    case 0x03:
                        return eControlField.UI;
                    case 0x63:
                        return eControlField.UA;
                    case 0x43:
                        return eControlField.DISC;
                    case 0x87:
                        return eControlField.FRMR;
                    case 0xAF:
                        return eControlField.XID;
                    default:
                        return eControlField.INVALID;
                }
            }
            catch {
                return eControlField.INVALID;
            }
        }

        /// <summary>
        /// INVALID is the fallback that Decode prints as "?? Frame" and GetBrace turns into an
        /// empty string.
        /// </summary>
        private enum eControlField { I, RR, RNR, REJ, SABME, DM, UI, DISC, UA, FRMR, XID, INVALID };
        private enum eDirection { Transmit = 0, Receive = 1 };

    }
}
