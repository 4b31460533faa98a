/*
 * Reads a 128-byte extension block into editable objects and writes it back. The parsing
 * constructor splits the bytes into a four-byte header, tagged data blocks (one list per tag),
 * 18-byte detailed timings and a final checksum byte. Each nested class keeps its own copy of its
 * bytes and offers bit-field getters and setters over them. GetCEAEditor then rebuilds the shared
 * 128-byte buffer. Every block writes itself at a running offset passed by ref, the timing offset
 * goes into the header and the rest is zero-filled. The header is written at 0 and the checksum is
 * computed last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace EDIDManager
{
	public class CEA_Editor
	{
		/// <summary>
		/// Overlays a 16- or 32-bit value on its bytes. On a little-endian machine a is the low
		/// byte of w and b the high byte, which the timing setters use to split a parsed number.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct MyUnion
		{
			[FieldOffset(0)]
			public ushort w;
			[FieldOffset(0)]
			public uint l;
			[FieldOffset(0)]
			public byte a;
			[FieldOffset(1)]
			public byte b;
			[FieldOffset(2)]
			public byte c;
			[FieldOffset(3)]
			public byte d;
		}

		/// <summary>
		/// Four bytes: byte 0 is the tag, byte 1 the revision and byte 2 the offset of the first
		/// detailed timing within the block. Byte 3 holds flags in its top nibble and a count in
		/// its low nibble.
		/// </summary>
		public class Extension_Header
		{
		    private byte[] data = new byte[4];
			/// <summary>
			/// Starts from a zeroed header with tag 2 and revision 3; offset and flags stay 0.
			/// </summary>
			public Extension_Header()
			{
                this.SetTag();
                this.SetRevisionNumber();
			}
			/// <summary>
			/// Copies bytes startAt to startAt+3. A zero tag or revision is replaced by the default
			/// 2 or 3; other bytes are kept as read.
			/// </summary>
			public Extension_Header(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, this.data, 0, 4);

                if (this.data[0] == 0)
                    this.SetTag();
                if (this.data[1] == 0)
                    this.SetRevisionNumber();
			}
            /// <summary>
            /// Writes the four bytes at startAt, then sets startAt to 4 outright rather than adding
            /// 4. This equals advancing only when writing at offset 0, as GetCEAEditor does.
            /// </summary>
            public void SetExtensionHeader(ref byte[] output, ref int startAt)
            {
                Array.Copy(this.data, 0, output, startAt, 4);
                startAt = 4;
            }

            public string GetTag()
            {
                return data[0].ToString();
            }
            public string GetRevisionNumber()
            {
                return data[1].ToString();
            }
            /// <summary>
            /// True for any non-zero offset, since the parser treats 0 as having no timings.
            /// </summary>
            public bool HasDetailedTiming()
            {
                return data[2] > 0;
            }
            /// <summary>
            /// True only for an offset above 4, because data blocks begin at byte 4; an offset of 0
            /// also gives false.
            /// </summary>
            public bool HasDataBlock()
            {
                return data[2] > 4;
            }
            public int GetDetailedTimingOffset()
            {
                return data[2];
            }
            /// <summary>
            /// Low nibble of byte 3, so 0 to 15.
            /// </summary>
            public int GetNumNativeDTD()
            {
                return (data[3] & 15);
            }
            /// <summary>
            /// Flag bits of byte 3: 0x80 here, then 0x40, 0x20 and 0x10 in the next three methods.
            /// </summary>
            public bool IsUnderscans()
            {
                return ((data[3] & 128) == 128);
            }
            public bool IsBasicAudio()
            {
                return ((data[3] & 64) == 64);
            }
            public bool IsYCbCr444()
            {
                return ((data[3] & 32) == 32);
            }
            public bool IsYCbCr422()
            {
                return ((data[3] & 16) == 16);
            }


            public void SetTag()
            {
                data[0] = 2;
            }
            public void SetRevisionNumber()
            {
                data[1] = 3;
            }
            /// <summary>
            /// Truncates to a byte. GetCEAEditor passes the offset reached after writing all data
            /// blocks.
            /// </summary>
            public void SetDetailedTimingOffset(int offset)
            {
                data[2] = (byte)offset;
            }
            /// <summary>
            /// Clears only the low nibble and keeps the four flag bits. A count above 15 keeps only
            /// its low four bits, so 17 stores 1.
            /// </summary>
            public void SetDetailedTimingNumBlocks(int numblocks)
            {
                data[3] &= (0xf0);
                data[3] |= (byte)(numblocks & 0x0f);
            }

            /// <summary>
            /// Each of these setters sets or clears one flag bit of byte 3 and leaves the others as
            /// they are.
            /// </summary>
            public void SetIsUnderscans(bool set)
            {
                if (set)
                    data[3] |= (0x80);
                else
                    data[3] &= 0x7f;
            }


            public void SetIsBasicAudio(bool set)
            {
                if (set)
                    data[3] |= (0x40);
                else
                    data[3] &= 0xbf;
            }


            public void SetIsYCbCr444(bool set)
            {
                if (set)
                    data[3] |= (0x20);
                else
                    data[3] &= 0xdf;
            }


            public void SetIsYCbCr422(bool set)
            {
                if (set)
                    data[3] |= (0x10);
                else
                    data[3] &= 0xef;
            }
        }

		/// <summary>
		/// Holds one block as its header byte followed by one byte per video format. Bit 7 of each
		/// format byte marks it native and the low seven bits hold the code.
		/// </summary>
		public class Video_Data_Block
		{
			/// <summary>
			/// Always length + 1 bytes. data[0] is the header, with tag 2 in the top three bits and
			/// the length in the low five.
			/// </summary>
			private byte[] data;

			private int length = 0;
            /// <summary>
            /// Filled only by GetVideoFormat as it reads native entries, so IsVideoFormatNative and
            /// GetNative know only entries that have been read.
            /// </summary>
            private List<int> natives = new List<int>();
			/// <summary>
			/// Starts with header 0x40 and length 0, then adds one non-native entry with code 1,
			/// giving bytes 0x41, 0x01.
			/// </summary>
			public Video_Data_Block()
			{
				this.data = new byte[1];
				this.length = 0;

				this.data[0] = (0x40);
				this.data[0] |= (byte)(this.length);
                SetVideoFormat(1, false, true);
			}
			/// <summary>
			/// The payload length is the low five bits of the header, so 0 to 31; that many bytes
			/// plus the header are copied from input.
			/// </summary>
			public Video_Data_Block(byte[] input, int startAt)
			{
				this.length = input[startAt] & 31;
				this.data = new byte[this.length + 1];
				Array.Copy(input, startAt, this.data, 0, this.length + 1);
            }
			/// <summary>
			/// Writes the header and entries at startAt and moves startAt past them, e.g. from 4 to
			/// 8 for a three-entry block.
			/// </summary>
			public void SetVideoDataBlock(ref byte[] output, ref int startAt)
			{
				Array.Copy(this.data, 0, output, startAt, this.length + 1);
				startAt = startAt + (this.length + 1);
			}
            public int GetNumVideoFormats()
            {
                return length;
            }
            /// <summary>
            /// index is 1-based because data[0] is the header. The result is the stored code minus
            /// one, so byte 0x90 gives 15, and a native entry adds that value to natives on each
            /// call.
            /// </summary>
            public int GetVideoFormat(int index)
            {
                int code = (data[index] & 0x7f) - 1;
                if ((data[index] & 0x80) == 0x80)
                    natives.Add(code);
                return code;

            }
            /// <summary>
            /// Looks the format up first. Absent and on appends it; present and on rewrites its
            /// native bit in place; present and off removes it; absent and off does nothing.
            /// </summary>
            public void SetVideoFormat(int format, bool native, bool on)
            {
                int index = GetIndexOfFormat(format);
                if (index == -1)
                {
                    if (on)
                    {
                        AddFormat(format, native);
                    }
                }
                else
                {
                    if (on)
                        SetFormat(format, native, index);
                    else
                        RemoveFormat(format, index);
                }
            }
            /// <summary>
            /// Grows data by one byte and keeps the existing bytes. It then rewrites the header,
            /// keeping tag bit 0x40 with the new length, and fills the new last byte.
            /// </summary>
            public void AddFormat(int format, bool native)
            {
                this.length++;

                byte[] temp = new byte[this.length + 1];

                Array.Copy(this.data, 0, temp, 0, this.length);

                this.data = new byte[this.length + 1];

                Array.Copy(temp, 0, this.data, 0, this.length + 1);
                this.data[0] = (byte)(this.data[0] & 0x40);
                this.data[0] |= (byte)(this.length);

                SetFormat(format, native, this.length);
            }
            /// <summary>
            /// Drops the byte at index and shifts later entries down. Length 3 with bytes h,a,b,c
            /// and index 2 gives h,a,c with a header length of 2.
            /// </summary>
            public void RemoveFormat(int format, int index)
            {
                byte[] temp = new byte[this.length + 1];

                this.length--;

                Array.Copy(this.data, 0, temp, 0, index);

                // False only when index was the last entry, where nothing follows to shift.
                if (length >= index)
                    Array.Copy(this.data, index + 1, temp, index, length + 1 - index);


                this.data = new byte[this.length + 1];
                Array.Copy(temp, 0, this.data, 0, this.length + 1);
                this.data[0] = (byte)(this.data[0] & 0x40);
                this.data[0] |= (byte)(this.length);
            }
            /// <summary>
            /// Keeps only the low seven bits of format, so values of 128 or more lose bit 7 before
            /// the native flag is applied.
            /// </summary>
            private void SetFormat(int format, bool native, int index)
            {
                data[index] = (byte)(format & 0x7f);
                if (native)
                    data[index] |= 0x80;
            }
            /// <summary>
            /// Scans positions 1 to length and matches the stored byte with or without the native
            /// bit. Returns the first 1-based match, or -1.
            /// </summary>
            private int GetIndexOfFormat(int format)
            {
                for (int i = 1; i <= GetNumVideoFormats(); i++)
                {
                    if (data[i] == format || data[i] == (format + 128))
                    {
                        return i;
                    }
                }
                return -1;
            }
            public bool IsVideoFormatNative(int index)
            {
                if (natives.Contains(index))
                    return true;
                return false;
            }

            /// <summary>
            /// Returns the first native value recorded by GetVideoFormat, or -1 before any native
            /// entry has been read.
            /// </summary>
            public int GetNative()
            {
				if (natives.Count > 0)
					return natives[0];
				else
					return -1;
            }
        }
		/// <summary>
		/// Holds one block as its header byte followed by three-byte audio descriptors; descriptor
		/// i starts at 3 * i + 1.
		/// </summary>
		public class Audio_Data_Block
		{
			private byte[] data;

			private int length = 0;

            /// <summary>
            /// Indexed by the format code read from a descriptor. Position 0 is empty, so names
            /// start at code 1.
            /// </summary>
            private string[] format_names = {"", "LPCM", "AC-3", "MPEG1", "MP3", "MPEG2", "AAC", "DTS", "ATRAC", "SACD", "DD+", "DTS-HD", "MLP/Dolby TrueHD", "DTS Audio", "MS WMA Pro", "Ext"};

			/// <summary>
			/// Values start at 1 and line up with the positions in format_names.
			/// </summary>
			public enum format
			{
				PCM = 1,
				AC3,
				MPEG1,
				MP3,
				MPEG2,
				AAC_LC,
				DTS,
				ATRAC,
				DSD,
				EAC3,
				DTS_HD,
				MLP,
				DST,
				WMA_Pro,
				EXT
			}

			/// <summary>
			/// Starts with header 0x20 (tag 1) and length 0, then appends one descriptor with
			/// format 1, leaving length 3 and header 0x23.
			/// </summary>
			public Audio_Data_Block()
			{
				this.data = new byte[1];
				this.length = 0;

				this.data[0] = (0x20);
				this.data[0] |= (byte)(this.length);
				this.AddFormat(1);
			}
			public Audio_Data_Block(byte[] input, int startAt)
			{
				this.length = input[startAt] & 31;
				this.data = new byte[this.length + 1];
				Array.Copy(input, startAt, this.data, 0, this.length + 1);
			}
			public void SetAudioDataBlock(ref byte[] output, ref int startAt)
			{
				Array.Copy(this.data, 0, output, startAt, this.length + 1);
				startAt = startAt + (this.length + 1);
			}
			/// <summary>
			/// Grows data by three bytes and copies the old header and descriptors. It rewrites the
			/// header keeping tag bit 0x20, then writes the format into the first byte of the new
			/// descriptor; the other two new bytes start at 0.
			/// </summary>
			public void AddFormat(int format)
			{
                this.length += 3;

				byte[] temp = new byte[this.length + 1];

				Array.Copy(this.data, 0, temp, 0, this.length - 2);
				this.data = new byte[this.length + 1];
				Array.Copy(temp, 0, this.data, 0, this.length + 1);
                this.data[0] = (byte)(this.data[0] & 0x20);
				this.data[0] |= (byte)(this.length);
				this.SetFormat(format, length - 2);

            }
			/// <summary>
			/// ind is the 0-based descriptor number; its three bytes are removed and later
			/// descriptors shift down. With two descriptors, removing 0 copies bytes 4 to 6 into 1
			/// to 3, while removing 1 keeps only the first four bytes.
			/// </summary>
			public void RemoveFormat(int ind)
			{

                int index = ind * 3 + 1;
				byte[] temp = new byte[this.length + 1];

				this.length -= 3;

				Array.Copy(this.data, 0, temp, 0, index);
				// False when the removed descriptor was the last, so nothing follows to copy.
				if (length > index)
					Array.Copy(this.data, index + 3, temp, index , length - index + 1);
				this.data = new byte[this.length + 1];
				Array.Copy(temp, 0, this.data, 0, this.length + 1);
                this.data[0] = (byte)(this.data[0] & 0x20);
				this.data[0] |= (byte)(this.length);
				
			}
			/// <summary>
			/// The format code goes in bits 3 and up of the descriptor's first byte; the low three
			/// bits, the channel field, are kept.
			/// </summary>
			private void SetFormat(int toset, int index)
			{
				data[index] = (byte)(data[index] & 7);
		        data[index] |= (byte)(toset << 3);
			}
            public int GetFormatCodeFromIndex(int index)
            {
                // Shifts out the three channel bits, so a first byte of 0x09 gives code 1.
                return data[3 * index + 1] >> 3;
            }
            public string GetFormatNameFromIndex(int index)
            {
				return format_names[GetFormatCodeFromIndex(index)];
            }
            public int GetNumAudioFormats()
            {
                return length/3;
            }
            /// <summary>
            /// The low three bits hold channels minus one, so 0 to 7 maps to 1 to 8. A stored 0 is
            /// reported as 2, not 1.
            /// </summary>
            public int GetChannelsByIndex(int index)
            {
                int temp = (data[3 * index + 1] & 0x07) + 1;
                if (temp < 2 || temp > 8)
                    temp = 2;
                return temp;
            }
            /// <summary>
            /// Stores num - 1 in the low three bits and keeps the format code bits; 8 stores 7.
            /// </summary>
            public void SetChannelsByIndex(int index, int num)
            {
                data[3 * index + 1] = (byte)(data[3 * index + 1] & 0xf8);
                data[3 * index + 1] |= (byte)((num-1) & 0x07);
            }
            /// <summary>
            /// Second descriptor byte, returned as the raw bit mask.
            /// </summary>
            public byte GetFrequencyByIndex(int index)
            {
                return data[3 * index + 2];
            }

            public void SetFrequencyByIndex(int index, byte freqs)
            {
                data[3 * index + 2] = freqs;
            }
            /// <summary>
            /// The third descriptor byte is read through several accessors below, each giving it a
            /// different meaning. Which one applies depends on the format code, and the caller must
            /// choose.
            /// </summary>
            public byte GetLPCMBitDepthByIndex(int index)
            {
                return data[3 * index + 3];
            }
            public void SetLPCMBitDepthByIndex(int index, byte bitdepths)
            {
                data[3 * index + 3] = bitdepths;
            }
            public int GetWMAProfileByIndex(int index)
            {
                return data[3 * index + 3] & 0x07;
            }
            /// <summary>
            /// Keeps the top five bits and ORs profile into the low bits without masking it.
            /// </summary>
            public void SetWMAProfileByIndex(int index, int profile)
            {
                byte b = (byte)(data[3 * index + 3] & 0xf8);
                b |= (byte)profile;
                data[3 * index + 3] = b;
            }
            public int GetAudioFormatCodeByIndex(int index)
            {
                return data[3 * index + 3];
            }
            public void SetAudioFormatCodeByIndex(int index, int code)
            {
                data[3 * index + 3] = (byte)code;
            }
            public int GetAudioFormatCodeExtensionByIndex(int index)
            {
                return data[3 * index + 3] >> 3;
            }
            /// <summary>
            /// Assigns the whole byte, so the low three bits are cleared rather than kept.
            /// </summary>
            public void SetAudioFormatCodeExtensionByIndex(int index, int codeext)
            {
                data[3 * index + 3] = (byte)(codeext << 3);
            }
            public string GetMaxBitRateByIndex(int index)
            {
                // The byte is in 8 kbit/s steps, e.g. 80 reads as 640.
                return (data[3 * index + 3] * 8).ToString();
            }
            /// <summary>
            /// Takes the rate first and the index second, the reverse of the other setters. The
            /// division truncates, so 640 and 645 both store 80.
            /// </summary>
            public void SetMaxBitRateByIndex(int mbr, int index)
            {
                data[3 * index + 3] = (byte)(mbr / 8);
            }
		}
		/// <summary>
		/// Holds a header byte and three payload bytes. Only the first payload byte is exposed; the
		/// others are carried as they are.
		/// </summary>
		public class Speaker_Data_Block
		{
			private byte[] data;

			private int length = 0;
			/// <summary>
			/// Header 0x83 (tag 4, length 3) with the payload zeroed.
			/// </summary>
			public Speaker_Data_Block()
			{
				this.data = new byte[4];
				this.length = 3;

				this.data[0] = (0x80);
				this.data[0] |= (byte)(this.length);
				this.data[1] = 0;
				this.data[2] = 0;
				this.data[3] = 0;
			}
			public Speaker_Data_Block(byte[] input, int startAt)
			{
				this.length = input[startAt] & 31;
				this.data = new byte[this.length + 1];
				Array.Copy(input, startAt, this.data, 0, this.length + 1);
			}
			/// <summary>
			/// data[1] is returned and set as a raw bit mask.
			/// </summary>
			public byte GetSpeakerData()
			{
				return this.data[1];
			}
			public void SetSpeakerData(byte speakers)
			{
				this.data[1] = speakers;
			}
			public void SetSpeakerDataBlock(ref byte[] output, ref int startAt)
			{
				Array.Copy(this.data, 0, output, startAt, this.length + 1);
				startAt = startAt + (this.length + 1);
			}
		}
		/// <summary>
		/// Holds one vendor block. Fields past the three-byte registration number are read only
		/// when length shows they are present, so short blocks read as empty, zero or false.
		/// </summary>
		public class Vendor_Data_Block
		{
			private byte[] data;
			 
			private int length = 0;
			/// <summary>
			/// Nine zeroed bytes with header 0x68 (tag 3, length 8), so every fixed field up to
			/// byte 8 exists.
			/// </summary>
			public Vendor_Data_Block()
			{
				this.data = new byte[9];
				this.length = 8;

				this.data[0] = (0x60);
				this.data[0] |= (byte)(this.length);
			}
			public Vendor_Data_Block(byte[] input, int startAt)
			{
				this.length = input[startAt] & 31;
				this.data = new byte[this.length + 1];
				Array.Copy(input, startAt, this.data, 0, this.length + 1);
			}
			public void SetVendorDataBlock(ref byte[] output, ref int startAt)
			{
				Array.Copy(this.data, 0, output, startAt, this.length + 1);
				startAt = startAt + (this.length + 1);
			}
			/// <summary>
			/// Bytes 1 to 3 are little-endian, printed as six hex digits; bytes 0x12, 0x34, 0x56
			/// give "563412".
			/// </summary>
			public string GetRegistrationNumber()
			{
				uint num = this.data[1];
				num += (uint)this.data[2] << 8;
				num += (uint)this.data[3] << 16;
				return string.Format("{0:X6}", num);
			}
			/// <summary>
			/// Parses hex and stores the low three bytes least significant first, the reverse of
			/// the printed order. A non-hex string throws from int.Parse, which is not caught here.
			/// </summary>
			public void SetRegistrationNumber(string regnum)
			{
				int num = int.Parse(regnum, NumberStyles.HexNumber);
				this.data[1] = (byte)(num & 255);
				num >>= 8;
				this.data[2] = (byte)(num & 255);
				num >>= 8;
				this.data[3] = (byte)(num & 255);
			}
			public string GetPhysicalAddress()
			{
				if (this.length < 5)
				{
					return string.Empty;
				}
				int a = (this.data[4] & 240) >> 4;
				int b = this.data[4] & 15;
				int c = (this.data[5] & 240) >> 4;
				int d = this.data[5] & 15;
				return string.Format("{0:X1}.{1:X1}.{2:X1}.{3:X1}", a, b, c, d);
			}
			/// <summary>
			/// Needs at least four dot-separated hex parts, and each pair of parts is packed into
			/// one byte as high and low nibble. Parse errors are not caught here.
			/// </summary>
			public void SetPhysicalAddress(string physAdd)
			{
				if (this.length < 5)
				{
					return;
				}
				string[] parts = physAdd.Split('.');
				byte a = byte.Parse(parts[0], NumberStyles.HexNumber);
				byte b = byte.Parse(parts[1], NumberStyles.HexNumber);
				byte c = byte.Parse(parts[2], NumberStyles.HexNumber);
				byte d = byte.Parse(parts[3], NumberStyles.HexNumber);
				this.data[4] = (byte)(a << 4 | b);
				this.data[5] = (byte)(c << 4 | d);
			}
			public byte GetClbSupports()
			{
				if (this.length < 6)
				{
					return 0;
				}
				return this.data[6];
			}
			public void SetClbSupports(byte clb)
			{
				if (this.length < 6)
				{
					return;
				}
				this.data[6] = clb;
			}
			/// <summary>
			/// Byte 7 counts in steps of 5, so 33 reads as "165".
			/// </summary>
			public string GetMaxTDMSClock()
			{
				if (this.length < 7)
				{
					return string.Empty;
				}
				return (this.data[7] * 5).ToString();
			}
            /// <summary>
            /// Divides by 5 with truncation, so 167 stores 33, and an empty or null string stores
            /// 0. Any exception is swallowed, leaving byte 7 unchanged.
            /// </summary>
            public void SetMaxTDMSClock(string tdms)
            {
                try
                {
                    if (this.length < 7)
                    {
                        return;
                    }
                    byte b;
                    if (!string.IsNullOrEmpty(tdms))
                        b = (byte)(int.Parse(tdms) / 5);
                    else
                        b = 0;
                    this.data[7] = b;
                }
                catch (Exception ex)
                {
                }
            }
			/// <summary>
			/// Byte 8 holds three presence flags: 0x80 here, then 0x40 and 0x20 in the next two
			/// methods.
			/// </summary>
			public bool GetLatencyPresent()
			{
				if (this.length < 8)
				{
					return false;
				}
		        return ((this.data[8] & 0x80) == 0x80);
			}
			public bool GetInterlacedLatencyPresent()
			{
				if (this.length < 8)
				{
					return false;
				}
				return ((this.data[8] & 0x40) == 0x40);
			}
			public bool GetHDMIPresent()
			{
				if (this.length < 8)
				{
					return false;
				}
		        return ((this.data[8] & 0x20) == 0x20);
			}
			/// <summary>
			/// The byte after the fixed fields sits at 9 and moves by 2 for each latency pair
			/// present, so with both pairs it is at 13. Returns false unless length is at least
			/// that index plus one.
			/// </summary>
			public bool Get3DPresent()
			{
				int index = 9;
				if (this.GetLatencyPresent())
				{
					index += 2;
				}
				if (this.GetInterlacedLatencyPresent())
				{
					index += 2;
				}
				if (this.length < index + 1)
				{
					return false;
				}
		        return ((this.data[index] & 0x80) == 0x80);
			}
			/// <summary>
			/// Same position as Get3DPresent; true if either bit 6 or bit 5 is set.
			/// </summary>
			public bool GetMulti3DPresent()
			{
				int index = 9;
				if (this.GetLatencyPresent())
				{
					index += 2;
				}
				if (this.GetInterlacedLatencyPresent())
				{
					index += 2;
				}
				if (this.length < index + 1)
				{
					return false;
				}
                return ((this.data[index] & 0x60) > 0);
			}
			/// <summary>
			/// Reads the byte one past the 3D flags byte: its top three bits here and its low five
			/// in GetHDMI_3D_Len. Returns 0 if the block is too short.
			/// </summary>
			public int GetHDMI_Vic_Len()
			{
				int index = 10;
				if (this.GetLatencyPresent())
				{
					index += 2;
				}
				if (this.GetInterlacedLatencyPresent())
				{
					index += 2;
				}
				if (this.length < index + 1)
				{
					return 0;
				}
				return (this.data[index] & 0xe0) >> 5;
			}
			public int GetHDMI_3D_Len()
			{
				int index = 10;
				if (this.GetLatencyPresent())
				{
					index += 2;
				}
				if (this.GetInterlacedLatencyPresent())
				{
					index += 2;
				}
				if (this.length < index + 1)
				{
					return 0;
				}
                return this.data[index] & 0x1f;
			}
			/// <summary>
			/// The position starts at 11 and moves with the latency pairs and with the VIC length
			/// from GetHDMI_Vic_Len. This method returns the byte after that position;
			/// Get3D_Structure_all_8_15 returns the byte at it.
			/// </summary>
			public byte Get3D_Structure_all_0_7()
			{
				int index = 11;
				if (this.GetLatencyPresent())
				{
					index += 2;
				}
				if (this.GetInterlacedLatencyPresent())
				{
					index += 2;
				}
				index += this.GetHDMI_Vic_Len();
				if (this.length < index + 1)
				{
					return 0;
				}
				return this.data[index + 1];
			}
			public byte Get3D_Structure_all_8_15()
			{
				int index = 11;
				if (this.GetLatencyPresent())
				{
					index += 2;
				}
				if (this.GetInterlacedLatencyPresent())
				{
					index += 2;
				}
				index += this.GetHDMI_Vic_Len();
				if (this.length < index + 1)
				{
					return 0;
				}
                return this.data[index];
			}
		}
		/// <summary>
		/// Carries a block with tag 7 unchanged: its bytes are copied in on parse and written back
		/// as they are.
		/// </summary>
		public class Extended_Data_Block
		{
			private byte[] data;

			private int length = 0;
			/// <summary>
			/// Leaves data null; only the parsing constructor fills it.
			/// </summary>
			public Extended_Data_Block()
			{
			}
			public Extended_Data_Block(byte[] input, int startAt)
			{
				this.length = input[startAt] & 31;
				this.data = new byte[this.length + 1];
				Array.Copy(input, startAt, this.data, 0, this.length + 1);
			}
			public void SetExtendedDataBlock(ref byte[] output, ref int startAt)
			{
				Array.Copy(this.data, 0, output, startAt, this.length + 1);
				startAt = startAt + (this.length + 1);
			}
		}
		/// <summary>
		/// Holds one 18-byte detailed timing. Most values are split into a low byte plus a few high
		/// bits packed into a shared byte. The string setters parse before writing and swallow any
		/// exception, so a bad string leaves the bytes unchanged.
		/// </summary>
		public class Detailed_Timing
		{
			private byte[] data = new byte[18];
			/// <summary>
			/// Sets only the pixel clock: 164240 / 10 = 16424 = 0x4028, so bytes 0 and 1 become
			/// 0x28 and 0x40. Every other byte stays 0.
			/// </summary>
			public Detailed_Timing()
			{
                SetPixelClock("164240");
			}
			public Detailed_Timing(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, this.data, 0, 18);
			}
			/// <summary>
			/// Replaces all 18 bytes from input at startAt, the same as the parsing constructor.
			/// </summary>
			public void GetDetailedTiming(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, this.data, 0, 18);
			}
			public void SetDetailedTiming(ref byte[] output, ref int startAt)
			{
				Array.Copy(this.data, 0, output, startAt, 18);
				startAt = startAt + 18;
			}
			/// <summary>
			/// Bytes 0 and 1 form a little-endian value multiplied by 10, so 0x28, 0x40 gives
			/// "164240".
			/// </summary>
			public string GetPixelClock()
			{
				int num = this.data[0];
				num += this.data[1] << 8;
				num *= 10;
				return num.ToString();
			}
			/// <summary>
			/// Divides by 10 with truncation, so 164245 stores the same as 164240.
			/// </summary>
			public void SetPixelClock(string pixel)
			{
				try
				{
					MyUnion myUnion = default(MyUnion);
					myUnion.w = (ushort)(int.Parse(pixel) / 10);
					this.data[0] = myUnion.a;
					this.data[1] = myUnion.b;
				}
				catch (Exception ex)
				{
				}
			}
			/// <summary>
			/// The low eight bits are in byte 2 and bits 8 to 11 in the high nibble of byte 4; 1920
			/// is stored as 0x80 with nibble 7.
			/// </summary>
			public string GetHorizontalAddressableVideo()
			{
				int num = this.data[2];
				num += (this.data[4] >> 4) << 8;
				return num.ToString();
			}
			/// <summary>
			/// Rewrites only the high nibble of byte 4 and keeps the horizontal blanking nibble
			/// below it.
			/// </summary>
			public void SetHorizontalAddressableVideo(string hav)
			{
				try
				{
					MyUnion myUnion = default(MyUnion);
					myUnion.w = (ushort)int.Parse(hav);
					this.data[2] = myUnion.a;
					this.data[4] = (byte)(this.data[4] & 15);
					this.data[4] = (byte)(this.data[4] | myUnion.b << 4);
				}
				catch (Exception ex)
				{
				}
			}
			/// <summary>
			/// Shares byte 4 with the addressable width, using its low nibble.
			/// </summary>
			public string GetHorizontalBlanking()
			{
				int num = this.data[3];
				num += (this.data[4] & 15) << 8;
				return num.ToString();
			}
			public void SetHorizontalBlanking(string hblnk)
			{
				try
				{
					MyUnion myUnion = default(MyUnion);
					myUnion.w = (ushort)int.Parse(hblnk);
					this.data[3] = myUnion.a;
					this.data[4] = (byte)(this.data[4] & 240);
					this.data[4] = (byte)(this.data[4] | (myUnion.b & 15));
				}
				catch (Exception ex)
				{
				}
			}
			/// <summary>
			/// Byte 5 plus the high nibble of byte 7 as bits 8 to 11. Masking with 240 and shifting
			/// by 4 equals taking the nibble and shifting by 8; 1080 is 0x38 with nibble 4.
			/// </summary>
			public string GetVerticalAddressableVideo()
			{
				int num = this.data[5];
				num += (this.data[7] & 240) << 4;
				return num.ToString();
			}
			public void SetVerticalAddressableVideo(string vav)
			{
				try
				{
					MyUnion myUnion = default(MyUnion);
					myUnion.w = (ushort)int.Parse(vav);
					this.data[5] = myUnion.a;
					this.data[7] = (byte)(this.data[7] & 15);
					this.data[7] = (byte)(this.data[7] | myUnion.b << 4);
				}
				catch (Exception ex)
				{
				}
			}
			/// <summary>
			/// The low nibble of byte 7 gives bits 8 to 11, beside the vertical addressable nibble.
			/// </summary>
			public string GetVerticalBlanking()
			{
				int num = this.data[6];
				num += (this.data[7] & 15) << 8;
				return num.ToString();
			}
			public void SetVerticalBlanking(string vertBlnk)
			{
				try
				{
					MyUnion myUnion = default(MyUnion);
					myUnion.w = (ushort)int.Parse(vertBlnk);
					this.data[6] = myUnion.a;
					this.data[7] = (byte)(this.data[7] & 240);
					this.data[7] = (byte)(this.data[7] | (myUnion.b & 15));
				}
				catch (Exception ex)
				{
				}
			}
			/// <summary>
			/// Divides the pixel clock value times 1000 by the frame total, (width + blanking) *
			/// (height + blanking), truncating. Stored 14850 gives 148500000 / (2200 * 1125) = 60.
			/// A zero total returns 0 instead of dividing.
			/// </summary>
			public int GetRefreshRate()
			{
				int pixel = this.data[0];
				pixel += this.data[1] << 8;
				pixel *= 10;
				ushort ha_val = this.data[2];
				ha_val += (ushort)((this.data[4] >> 4) << 8);
				ushort hb_val = this.data[3];
				hb_val += (ushort)((this.data[4] & 15) << 8);
				ha_val += hb_val;
				ushort va_val = this.data[5];
				va_val += (ushort)((this.data[7] >> 4) << 8);
				ushort vb_val = this.data[6];
				vb_val += (ushort)((this.data[7] & 15) << 8);
				va_val += vb_val;
				int ret = pixel * 1000;
                if (ha_val * va_val != 0) ret /= ha_val * va_val; else ret = 0;
				return ret;
			}
			/// <summary>
			/// Byte 8 plus bits 7 and 6 of byte 11 as bits 8 and 9, so up to 1023.
			/// </summary>
			public string GetHorizontalFrontPorch()
			{
				int num = this.data[8];
				num += (this.data[11] >> 6) << 8;
				return num.ToString();
			}
			public void SetHorizontalFrontPorch(string frontp)
			{
				try
				{
					MyUnion myUnion = default(MyUnion);
					myUnion.w = (ushort)int.Parse(frontp);
					this.data[8] = myUnion.a;
					this.data[11] = (byte)(this.data[11] & 63);
					this.data[11] = (byte)(this.data[11] | myUnion.b << 6);
				}
				catch (Exception ex)
				{
				}
			}
			/// <summary>
			/// Byte 9 plus bits 5 and 4 of byte 11, shifted up by 4 to become bits 8 and 9.
			/// </summary>
			public string GetHorizontalSyncPulse()
			{
				int num = this.data[9];
				num += (this.data[11] & 48) << 4;
				return num.ToString();
			}
			/// <summary>
			/// Clears bits 5 and 4 of byte 11 with mask 207 and ORs the high byte in there, keeping
			/// the other fields of that byte.
			/// </summary>
			public void SetHorizontalSyncPulse(string hsyncp)
			{
				try
				{
					MyUnion myUnion = default(MyUnion);
					myUnion.w = (ushort)int.Parse(hsyncp);
					this.data[9] = myUnion.a;
					this.data[11] = (byte)(this.data[11] & 207);
					this.data[11] = (byte)(this.data[11] | myUnion.b << 4);
				}
				catch (Exception ex)
				{
				}
			}
			/// <summary>
			/// Six bits: the high nibble of byte 10 gives bits 0 to 3, and bits 3 and 2 of byte 11
			/// give bits 4 and 5.
			/// </summary>
			public string GetVerticalFrontPorch()
			{
				int num = this.data[10] >> 4;
				num += (this.data[11] & 12) << 2;
				return num.ToString();
			}
			/// <summary>
			/// Parses into a byte. 35 puts 3 in the high nibble of byte 10, and 35 &amp; 48 = 32,
			/// shifted down by 2, sets bit 3 of byte 11, which reads back as 35.
			/// </summary>
			public void SetVerticalFrontPorch(string vertfporch)
			{
				try
				{
					byte b = (byte)int.Parse(vertfporch);
					this.data[10] = (byte)(this.data[10] & 15);
					this.data[10] = (byte)(this.data[10] | b << 4);
					b = (byte)(b & 48);
					this.data[11] = (byte)(this.data[11] & 243);
					this.data[11] = (byte)(this.data[11] | b >> 2);
				}
				catch (Exception ex)
				{
				}
			}
			/// <summary>
			/// Six bits: the low nibble of byte 10, plus bits 1 and 0 of byte 11 as bits 4 and 5.
			/// </summary>
			public string GetVerticalSyncPulse()
			{
				int num = this.data[10] & 15;
				num += (this.data[11] & 3) << 4;
				return num.ToString();
			}
			public void SetVerticalSyncPulse(string vertsyncp)
			{
				try
				{
					byte b = (byte)int.Parse(vertsyncp);
					this.data[10] = (byte)(this.data[10] & 240);
					this.data[10] = (byte)(this.data[10] | (b & 15));
					b = (byte)(b >> 4);
					this.data[11] = (byte)(this.data[11] & 252);
					this.data[11] = (byte)(this.data[11] | b);
				}
				catch (Exception ex)
				{
				}
			}
			/// <summary>
			/// Byte 12 plus the high nibble of byte 14; the vertical size uses byte 13 and the low
			/// nibble of byte 14.
			/// </summary>
			public string GetHorizontalAddressableVideoImageSize()
			{
				int num = this.data[12];
				num += (this.data[14] >> 4) << 8;
				return num.ToString();
			}
			public void SetHorizontalAddressableVideoImageSize(string horz)
			{
				try
				{
					MyUnion myUnion = default(MyUnion);
					myUnion.w = (ushort)int.Parse(horz);
					this.data[12] = myUnion.a;
					this.data[14] = (byte)(this.data[14] & 15);
					this.data[14] = (byte)(this.data[14] | myUnion.b << 4);
				}
				catch (Exception ex)
				{
				}
			}
			public string GetVerticalAddressableVideoImageSize()
			{
				int num = this.data[13];
				num += (this.data[14] & 15) << 8;
				return num.ToString();
			}
			public void SetVerticalAddressableVideoImageSize(string vertadd)
			{
				try
				{
					MyUnion myUnion = default(MyUnion);
					myUnion.w = (ushort)int.Parse(vertadd);
					this.data[13] = myUnion.a;
					this.data[14] = (byte)(this.data[14] & 240);
					this.data[14] |= myUnion.b;
				}
				catch (Exception ex)
				{
				}
			}
			public string GetRightHorizontalBorder()
			{
				int num = this.data[15];
				return num.ToString();
			}
			public void SetRightHorizontalBorder(string rhorz)
			{
				try
				{
					this.data[15] = (byte)int.Parse(rhorz);
				}
				catch (Exception ex)
				{
				}
			}
			public string GetTopVerticalBorder()
			{
				int num = this.data[16];
				return num.ToString();
			}
			public void SetTopVerticalBorder(string vBord)
			{
				try
				{
					this.data[16] = (byte)int.Parse(vBord);
				}
				catch (Exception ex)
				{
				}
			}
			/// <summary>
			/// Bit 7 of byte 17.
			/// </summary>
			public bool IsInterlaced()
			{
				return (this.data[17] & 128) == 128;
			}
			/// <summary>
			/// Assigns the whole of byte 17, so stereo and sync bits set earlier are lost. Set
			/// interlacing before SetStereoViewingSupport and SetSyncSignalDefinitions.
			/// </summary>
			public void SetInterlaced(bool isInterlaced)
			{
				if (isInterlaced)
					this.data[17] = 128;
				else
					this.data[17] = 0;
			}
			/// <summary>
			/// Combines bits 6 and 5 with bit 0 of byte 17. 00 gives 0 whatever bit 0 is; 01 gives
			/// 1 or 3, 10 gives 2 or 4 and 11 gives 5 or 6, the larger when bit 0 is set.
			/// </summary>
			public int GetStereoViewingSupport()
			{
				if ((this.data[17] & 96) == 0)
				{
					return 0;
				}
				if ((this.data[17] & 96) == 32)
				{
					if ((this.data[17] & 1) == 0)
					{
						return 1;
					}
					return 3;
				}
				else
				{
					if ((this.data[17] & 96) == 64)
					{
						if ((this.data[17] & 1) == 0)
						{
							return 2;
						}
						return 4;
					}
					else
					{
						if ((this.data[17] & 1) == 0)
						{
							return 5;
						}
						return 6;
					}
				}
			}
			/// <summary>
			/// Uses the same numbering as GetStereoViewingSupport but only ORs bits in, so bits
			/// already in byte 17 stay. 0 and values outside 1 to 6 change nothing.
			/// </summary>
			public void SetStereoViewingSupport(int support)
			{
				switch (support)
				{
				case 0:
					break;
				case 1:
					this.data[17] |= 32;
					break;
				case 2:
					this.data[17] |= 64;
					break;
				case 3:
					this.data[17] |= 33;
					break;
				case 4:
					this.data[17] |= 65;
					break;
				case 5:
					this.data[17] |= 96;
					break;
				case 6:
					this.data[17] |= 97;
					break;
				}
			}
			/// <summary>
			/// Returns all of byte 17, including the interlace and stereo bits;
			/// SetSyncSignalDefinitions ORs into it without clearing.
			/// </summary>
			public byte GetSyncSignalDefinitions()
			{
				return this.data[17];
			}
			public void SetSyncSignalDefinitions(byte signal)
			{
				this.data[17] |= signal;
			}
		}

		/// <summary>
		/// Holds the last byte of the block.
		/// </summary>
		public class Check_Sum
		{
			private byte[] data = new byte[1];

			public Check_Sum()
			{
			}

			public Check_Sum(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, this.data, 0, 1);
			}
			public string GetCheckSum()
			{
				return string.Format("{0:X2}", data[0]);
			}
			/// <summary>
			/// Sums bytes 0 to 126 in a byte that wraps at 256 and stores 256 minus that sum at
			/// byte 127, so all 128 bytes add to 0 modulo 256. A sum of 0x37 gives 0xC9; a sum of 0
			/// gives 256, which the byte cast makes 0.
			/// </summary>
			public void SetCheckSum(ref byte[] output)
			{
				byte b = 0;
				for (int i = 0; i < 127; i++)
				{
					b += output[i];
				}
				int num = 256 - b;
				this.data[0] = (byte)num;
				Array.Copy(this.data, 0, output, 127, 1);
			}
		}

        /// <summary>
        /// Working copy of the block: the parser reads from it, and GetCEAEditor rebuilds it in
        /// place before copying it out.
        /// </summary>
        byte[] data = new byte[128];

        Extension_Header extension_header;

        /// <summary>
        /// One list per tag, each holding its blocks in the order they were found or added.
        /// </summary>
        List<Video_Data_Block> video_data_blocks;
        List<Audio_Data_Block> audio_data_blocks;
        List<Speaker_Data_Block> speaker_data_blocks;
        List<Vendor_Data_Block> vendor_data_blocks;
        List<Extended_Data_Block> extended_data_blocks;

        List<Detailed_Timing> detailed_timings;

        Check_Sum check_sum;

        /// <summary>
        /// Empty editor with a default header and no blocks or timings; data stays all zero until
        /// GetCEAEditor builds it.
        /// </summary>
        public CEA_Editor()
		{

			this.extension_header = new Extension_Header();

            video_data_blocks = new List<Video_Data_Block>();
			audio_data_blocks = new List<Audio_Data_Block>();
			speaker_data_blocks = new List<Speaker_Data_Block>();
			vendor_data_blocks = new List<Vendor_Data_Block>();
			extended_data_blocks = new List<Extended_Data_Block>();
			detailed_timings = new List<Detailed_Timing>();
			this.check_sum = new Check_Sum();
		}
        /// <summary>
        /// Copies the first 128 bytes of input, so Array.Copy throws if input is shorter.
        /// </summary>
        public CEA_Editor(byte[] input)
        {
            Array.Copy(input, data, 128);
            extension_header = new Extension_Header(data, 0);
      
			video_data_blocks = new List<Video_Data_Block>();
			audio_data_blocks = new List<Audio_Data_Block>();
			speaker_data_blocks = new List<Speaker_Data_Block>();
			vendor_data_blocks = new List<Vendor_Data_Block>();
			extended_data_blocks = new List<Extended_Data_Block>();
			detailed_timings = new List<Detailed_Timing>();

            int detailedoffset = extension_header.GetDetailedTimingOffset();

            // Without timings the data-block area is taken to end at 120; with them it ends where
            // the first timing starts.
            int dataendoffset = 120;
            if (detailedoffset > 0)
                dataendoffset = detailedoffset;

            int offset = 4;
			// Each header byte carries the tag in its top three bits and the payload length in its
			// low five. For example 0x43 is tag 2 with 3 bytes, so the next header is 4 bytes on.
			// Tags 0, 5 and 6 are not kept but are still stepped over, and a zero byte steps by
			// one.
			while (offset < dataendoffset)
			{
				byte type = (byte)((data[offset] & 0xe0) >> 5);
				byte length = (byte)(data[offset] & 0x1f);

				switch (type)
				{
					case 0x01:
						audio_data_blocks.Add(new Audio_Data_Block(data, offset));
						break;
					case 0x02:
						video_data_blocks.Add(new Video_Data_Block(data, offset));
						break;
					case 0x03:
						vendor_data_blocks.Add(new Vendor_Data_Block(data, offset));
						break;
					case 0x04:
						speaker_data_blocks.Add(new Speaker_Data_Block(data, offset));
						break;
					case 0x07:
						extended_data_blocks.Add(new Extended_Data_Block(data, offset));
						break;
				}

                offset += length + 1;
            }

            if (detailedoffset > 0)
            {
                int detailedindex = 0;
                int detailedaddress = detailedoffset + detailedindex * 18;
                // Reads 18-byte timings from the offset until one starts with two zero bytes or
                // the address reaches 110.
                while ((data[detailedaddress] != 0x00 || data[detailedaddress + 1] != 0x00) && detailedaddress < 110)
				{
                    detailed_timings.Add(new Detailed_Timing(data, detailedaddress));

                    detailedindex++;
                    detailedaddress = detailedoffset + detailedindex * 18;
                }
            }

			// Keeps the stored checksum; GetCEAEditor recomputes it.
			check_sum = new Check_Sum(data, 127);
		}
        /// <summary>
        /// Rebuilds data in a fixed order: audio, video, vendor, speaker, then extended blocks,
        /// which need not match the order they were read in. The timings follow, so the header's
        /// timing offset is where the last data block ended.
        /// </summary>
        public void GetCEAEditor(ref byte[] output, int blocknumber)
        {
            int offset = 4;
            for (int i = 0; i < audio_data_blocks.Count; i++)
            {
                audio_data_blocks[i].SetAudioDataBlock(ref data, ref offset);
            }
            for (int i = 0; i < video_data_blocks.Count; i++)
            {
                video_data_blocks[i].SetVideoDataBlock(ref data, ref offset);
            }
            for (int i = 0; i < vendor_data_blocks.Count; i++)
            {
                vendor_data_blocks[i].SetVendorDataBlock(ref data, ref offset);
            }
            for (int i = 0; i < speaker_data_blocks.Count; i++)
            {
                speaker_data_blocks[i].SetSpeakerDataBlock(ref data, ref offset);
            }
            for (int i = 0; i < extended_data_blocks.Count; i++)
            {
                extended_data_blocks[i].SetExtendedDataBlock(ref data, ref offset);
            }

            // With no timings the offset is 0, which the parser reads as no timings, so it then
            // scans data blocks up to 120.
            if (detailed_timings.Count > 0)
                extension_header.SetDetailedTimingOffset(offset);
            else
                extension_header.SetDetailedTimingOffset(0);
            for (int i = 0; i < detailed_timings.Count; i++)
            {
                detailed_timings[i].SetDetailedTiming(ref data, ref offset);
            }

            // Clears leftover bytes between the last block written and the checksum byte.
            while (offset < 127)
            {
                data[offset] = 0;
                offset++;
            }

            offset = 0;

            // The header is written after its offset is known. The checksum follows because it
            // covers the header too.
            extension_header.SetExtensionHeader(ref data, ref offset);

            check_sum.SetCheckSum(ref data);

            // The block goes at blocknumber * 128, so block 1 needs 256 bytes. A shorter output is
            // left untouched, though data has already been rebuilt.
            if (output.Length < (blocknumber + 1) * 128)
                return;

            Array.Copy(data, 0, output, blocknumber * 128, 128);

        }

        public Extension_Header GetExtensionHeader()
        {
            return extension_header;
        }
        public int GetNumVideoDataBlocks()
        {
            return video_data_blocks.Count;
        }
        public int GetNumAudioDataBlocks()
        {
            return audio_data_blocks.Count;
        }
        public int GetNumSpeakerDataBlocks()
        {
            return speaker_data_blocks.Count;
        }
        public int GetNumVendorDataBlocks()
        {
            return vendor_data_blocks.Count;
        }
        public int GetNumExtendedDataBlocks()
        {
            return extended_data_blocks.Count;
        }
        public int GetNumDetailedDataBlocks()
        {
            return detailed_timings.Count;
        }

        /// <summary>
        /// Returns the stored object itself, so edits made through it appear in the next
        /// GetCEAEditor.
        /// </summary>
        public Video_Data_Block GetVideoDataBlock(int index)
        {
            return video_data_blocks[index];
        }
        public Audio_Data_Block GetAudioDataBlock(int index)
        {
            return audio_data_blocks[index];
        }
        public Speaker_Data_Block GetSpeakerDataBlock(int index)
        {
            return speaker_data_blocks[index];
        }
        public Vendor_Data_Block GetVendorDataBlock(int index)
        {
            return vendor_data_blocks[index];
        }
        public Extended_Data_Block GetExtendedDataBlock(int index)
        {
            return extended_data_blocks[index];
        }
        public Detailed_Timing GetDetailedTiming(int index)
        {
            return detailed_timings[index];
        }

        public void AddVideoDataBlock()
        {
            video_data_blocks.Add(new Video_Data_Block());
        }
        public void AddAudioDataBlock()
        {
            audio_data_blocks.Add(new Audio_Data_Block());
        }
        public void AddSpeakerDataBlock()
        {
            speaker_data_blocks.Add(new Speaker_Data_Block());
        }
        public void AddVendorDataBlock()
        {
            vendor_data_blocks.Add(new Vendor_Data_Block());
        }
        /// <summary>
        /// Each Remove method drops the last block of its list; on an empty list RemoveAt(-1)
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveVideoDataBlock()
        {
            video_data_blocks.RemoveAt(video_data_blocks.Count - 1);
        }
        public void RemoveAudioDataBlock()
        {
            audio_data_blocks.RemoveAt(audio_data_blocks.Count - 1);
        }
        public void RemoveSpeakerDataBlock()
        {
            speaker_data_blocks.RemoveAt(speaker_data_blocks.Count - 1);
        }
        public void RemoveVendorDataBlock()
        {
            vendor_data_blocks.RemoveAt(vendor_data_blocks.Count - 1);
        }
        public void RemoveDTDataBlock()
        {
            detailed_timings.RemoveAt(detailed_timings.Count - 1);
        }

        /// <summary>
        /// Uses the offset held in the header, set by parsing or the last GetCEAEditor, not the
        /// current block sizes. With offset 40, three timings give 94 and allow another; four give
        /// 112 and do not.
        /// </summary>
        public bool CanAddDetailedTiming()
        {
            int dtoffset = extension_header.GetDetailedTimingOffset();
            int count = detailed_timings.Count;

            int address = dtoffset + (count * 18);

            if (address < 105) return true;

            return false;
        }

        /// <summary>
        /// Appends a timing from the default constructor without checking CanAddDetailedTiming.
        /// </summary>
        public void AddDetailedTiming()
        {
            detailed_timings.Add(new Detailed_Timing());
        }


        public Check_Sum GetCheckSum()
        {
            return check_sum;
        }



    }
}
