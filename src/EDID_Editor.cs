/*
 * Reads, edits and rebuilds a 128-byte EDID block. The constructor that takes bytes copies them
 * into one buffer and gives each fixed byte range to a sub-object, which keeps its own copy:
 * vendor data at 8, version at 18, display parameters at 20, color points at 25, established
 * timings at 35, standard timings at 38, four 18-byte blocks at 54, 72, 90 and 108, extension
 * count at 126 and checksum at 127. Callers change fields through the sub-objects the accessors
 * return, whose string setters drop input that fails to parse. GetEDIDEditor writes every slice
 * back into the buffer, recomputes the checksum last and copies the 128 bytes out.
 */
using System;
using System.Text;
using System.Globalization;

namespace EDIDManager
{
	using MyVendorPI = EDIDManager.EDID_Editor.Vendor_Product_Identification;
	using MyVersionAndRevision = EDIDManager.EDID_Editor.Version_And_Revision;
	using MyBasicDisplayParams = EDIDManager.EDID_Editor.Basic_Display_Params;
	using MyColorCaracteristics = EDIDManager.EDID_Editor.Color_Caracteristics;
	using MyEstablishedTimings = EDIDManager.EDID_Editor.Established_Timings;
	using MyStandardTimings = EDIDManager.EDID_Editor.Standard_Timings;
	using MyDetailedTiming = EDIDManager.EDID_Editor.Detailed_Timing;
	using MyExtensionBlockCount = EDIDManager.EDID_Editor.Extension_Block_Count;
	using MyCheckSum = EDIDManager.EDID_Editor.Check_Sum;

	public class EDID_Editor
	{
		/// <summary>
		/// Splits a 16- or 32-bit value into bytes, or builds one from bytes, without shifts: a, b,
		/// c and d overlay bytes 0 to 3 of w and l, so on a little-endian machine a is the lowest
		/// byte. For example w = 0x1234 gives a = 0x34 and b = 0x12.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
			struct MyUnion 
		{
			[System.Runtime.InteropServices.FieldOffset(0)] public UInt16 w;
			[System.Runtime.InteropServices.FieldOffset(0)] public UInt32 l;
			[System.Runtime.InteropServices.FieldOffset(0)] public byte  a;
			[System.Runtime.InteropServices.FieldOffset(1)] public byte  b;
			[System.Runtime.InteropServices.FieldOffset(2)] public byte  c;
			[System.Runtime.InteropServices.FieldOffset(3)] public byte  d;
		}

		/////////////////////////////////////////////////
		///////////////// Sub Structures/////////////////
		/////////////////////////////////////////////////
		public class Vendor_Product_Identification
		{
			/// <summary>
			/// Ten bytes copied from offset 8 of the block: two for the packed manufacturer
			/// letters, two for the product code, four for the serial number, then a week byte and
			/// a year byte.
			/// </summary>
			byte[] data = new byte[10];

			public Vendor_Product_Identification()
			{
			}

			/// <summary>
			/// Copies ten bytes from input starting at startAt; input must hold at least startAt +
			/// 10 bytes or Array.Copy throws.
			/// </summary>
			public Vendor_Product_Identification(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, data, 0, 10);
			}
			
			/// <summary>
			/// Writes the ten bytes back at startAt, changing the caller's buffer in place.
			/// </summary>
			public void SetVendorProductIdentification(ref byte[] output, int startAt)
			{
				Array.Copy(data, 0, output, startAt, 10);
			}

			/// <summary>
			/// Unpacks three 5-bit codes from the two bytes: bits 6-2 of the first byte, bits 1-0
			/// of the first joined with bits 7-5 of the second, and bits 4-0 of the second. Adding
			/// 0x40 maps code 1 to 'A'. Example: bytes 0x04 and 0x43 give codes 1, 2 and 3, and so
			/// the string "ABC".
			/// </summary>
			public string GetManufacturerName()
			{
				byte[] ch = new byte[3];
				ASCIIEncoding asciiEnc = new ASCIIEncoding();
				ch[0] = (byte)(data[0] & 0x7C);
				ch[0] >>= 2;
				ch[1] = (byte)(data[0] & 0x03);
				ch[1] <<= 3;
				ch[1] += (byte)(data[1] >> 5);
				ch[2] = (byte)(data[1] & 0x1F);
				for(int i=0; i<3; i++)
					ch[i] += 0x40;
			
				return asciiEnc.GetString(ch);
			}

			/// <summary>
			/// Prints byte 3 and then byte 2 as two hex digits each, so the high byte comes first:
			/// bytes 0x34 and 0x12 give "1234", the form SetProductCode parses back.
			/// </summary>
			public string GetProductCode()
			{
				StringBuilder result = new StringBuilder();
				for(int i=3; i>1; i--)
					result.Append(string.Format("{0:X2}", data[i]));
				return result.ToString();
			}

			/// <summary>
			/// Joins bytes 4 to 7 through the union, with byte 4 lowest, and prints the unsigned
			/// number in decimal; bytes 0x01, 0x00, 0x00, 0x00 give "1".
			/// </summary>
			public string GetSerialNo()
			{
				MyUnion u;
				u = new MyUnion();
				u.a = data[4];
				u.b = data[5];
				u.c = data[6];
				u.d = data[7];
				UInt32 s_no = u.l;
				return s_no.ToString();
			}

			public string GetWeek()
			{
				return data[8].ToString();
			}
			
			/// <summary>
			/// True only when the week byte is 0xFF; GetWeek does not check this and then returns
			/// "255".
			/// </summary>
			public bool IsModelYear()
			{
				if(data[8] == 0xFF)
					return true;
				return false;
			}

			/// <summary>
			/// The year is stored as an offset from 1990, so a byte of 15 reads as "2005".
			/// </summary>
			public string GetYear()
			{
				return (1990 + data[9]).ToString();
			}

			/// <summary>
			/// Inverse of GetManufacturerName: each character minus 64 is a 5-bit code. The first
			/// code fills bits 6-2 of byte 0, the top two bits of the second go to bits 1-0, and
			/// its low three bits go to bits 7-5 of byte 1 under the third code. "ABC" gives 0x04
			/// and 0x43. The name needs at least three characters or the indexing throws, and no
			/// catch is present here.
			/// </summary>
			public void SetManufacturerName(string name)
			{
				data[0] = (byte)((name[0] - 64) << 2);
				byte t1 = (byte)((name[1] - 64) >> 3);
				data[0] |= t1;
				// The byte cast after shifting left by five keeps only the low three bits of the
				// second code, which then sit in bits 7-5.
				t1 = (byte)((name[1] - 64) << 5);
				data[1] = (byte)((name[2] - 64) | t1);
			}

			/// <summary>
			/// Parses the text as hex without a 0x prefix and stores the low byte in byte 2 and the
			/// high byte in byte 3: "1234" gives 0x34 and 0x12. An empty string is treated as "0".
			/// Text that fails to parse leaves both bytes unchanged, and values above 0xFFFF keep
			/// only their low 16 bits through the UInt16 cast.
			/// </summary>
			public void SetProductCode(string code)
			{
				try
				{
					if(code.Length == 0)
						code = "0";
					MyUnion u;
					u = new MyUnion();
					u.w = (UInt16)Int32.Parse(code, System.Globalization.NumberStyles.HexNumber);
					data[2] = u.a;
					data[3] = u.b;
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// Parses an unsigned 32-bit decimal and spreads it over bytes 4 to 7, lowest first.
			/// Text that fails to parse, or that is larger than UInt32 allows, leaves the serial
			/// unchanged.
			/// </summary>
			public void SetSerialNo(string number)
			{
				try
				{
					MyUnion u;
					u = new MyUnion();
					u.l = UInt32.Parse(number);
					data[4] = u.a;
					data[5] = u.b;
					data[6] = u.c;
					data[7] = u.d;
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// The byte cast keeps only the low eight bits of the parsed number, so "256" is stored
			/// as 0.
			/// </summary>
			public void SetWeek(string week)
			{
				try
				{
					data[8] = (byte)Int32.Parse(week);
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// Stores the year minus 1990, so "2005" gives 15; the byte cast wraps any difference
			/// outside 0 to 255.
			/// </summary>
			public void SetYear(string year)
			{
				try
				{
					data[9] = (byte)(Int32.Parse(year) - 1990);
				}
				catch(Exception err) {}
			}
		}


		/// <summary>
		/// Holds the two bytes at offset 18, version first and revision second. Only the revision
		/// has a setter, so the version stays as loaded, or zero after the default constructor.
		/// </summary>
		public class Version_And_Revision
		{
			byte[] data = new byte[2];
			
			public Version_And_Revision()
			{
			}

			public Version_And_Revision(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, data, 0, 2);
			}
			
			public void SetVersionAndRevision(ref byte[] output, int startAt)
			{
				Array.Copy(data, 0, output, startAt, 2);
			}

			public string GetVersion()
			{
				return data[0].ToString();
			}

			public string GetRevision()
			{
				return data[1].ToString();
			}

			/// <summary>
			/// Keeps the low eight bits of the parsed number; text that fails to parse leaves the
			/// revision as it was.
			/// </summary>
			public void SetRevision(string rev)
			{
				try
				{
					data[1] = (byte)Int32.Parse(rev);
				}
				catch(Exception err) {}
			}

		}

		/// <summary>
		/// Holds five bytes from offset 20. Byte 0 describes the video input, bytes 1 and 2 hold
		/// the horizontal and vertical size or an aspect ratio, byte 3 holds gamma and byte 4 holds
		/// feature flags. Bits of byte 0 are read both as analog flags and as digital depth and
		/// interface fields, and none of the getters checks IsAnalog. Most setters OR bits in and
		/// never clear them, so SetIsAnalog, which overwrites byte 0, has to run first, and
		/// SetStandByMode likewise for byte 4.
		/// </summary>
		public class Basic_Display_Params
		{
			byte[] data = new byte[5];

			public Basic_Display_Params()
			{
			}

			public Basic_Display_Params(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, data, 0, 5);
			}
			
			public void SetBasicDisplayParams(ref byte[] output, int startAt)
			{
				Array.Copy(data, 0, output, startAt, 5);
			}

			public bool IsAnalog()
			{
				if((data[0] & 0x80) == 0x00)
					return true;
				return false;
			}

			/// <summary>
			/// Rewrites the whole input byte, which clears every flag, level and depth set before;
			/// call it before the OR-based setters of byte 0.
			/// </summary>
			public void SetIsAnalog(bool isAnalog)
			{
				if(isAnalog)
					data[0] = 0x00;
				else
					data[0] = 0x01 << 7;
			}

			/// <summary>
			/// Returns bits 7 to 5. For analog input bit 7 is clear, so the result is 0 to 3.
			/// </summary>
			public byte GetSignalLevel()
			{
				return ((byte)(data[0] >> 5));
			}

			/// <summary>
			/// ORs the level into bits 6-5 without clearing them, so a level already set cannot be
			/// lowered unless SetIsAnalog has cleared the byte first.
			/// </summary>
			public void SetSignalLevel(byte level)
			{
				data[0] |= (byte)(level << 5);
			}

			/// <summary>
			/// Bits 4 to 0 of byte 0 are read here as single flags; GetColorBitsDepth and
			/// GetDigitalVideoInterfaceStandardSupported read the same bits as numbers.
			/// </summary>
			public bool IsSerrationSupported()
			{
				if((data[0] & 0x01) == 0x01)
					return true;
				return false;
			}

			public void SetSerrationSupported()
			{
				data[0] |= 0x01;
			}

			public bool IsCompositeSyncGreenSupported()
			{
				if((data[0] & 0x02) == 0x02)
					return true;
				return false;
			}

			public void SetCompositeSyncGreenSupported()
			{
				data[0] |= 0x02;
			}

			public bool IsCompositeSyncHorizontalSupported()
			{
				if((data[0] & 0x04) == 0x04)
					return true;
				return false;
			}

			public void SetCompositeSyncHorizontalSupported()
			{
				data[0] |= 0x04;
			}

			public bool IsSeparateSyncSupported()
			{
				if((data[0] & 0x08) == 0x08)
					return true;
				return false;
			}

			public void SetSeparateSyncSupported()
			{
				data[0] |= 0x08;
			}

			public bool IsBlankToBlackSetup()
			{
				if((data[0] & 0x10) == 0x10)
					return true;
				return false;
			}

			public void SetBlankToBlackSetup()
			{
				data[0] |= 0x10;
			}

			/// <summary>
			/// Reads bits 6-4, which masks off the digital flag in bit 7; the pattern 7 is returned
			/// as 0.
			/// </summary>
			public int GetColorBitsDepth()
			{
				int ret = (data[0] & 0x70) >> 4;
				if(ret > 0x06)
					ret = 0;
				return ret;
			}

			/// <summary>
			/// ORs the value into bits 6-4 without clearing what is already there.
			/// </summary>
			public void SetColorBitsDepth(int bits)
			{
				data[0] |= (byte)(bits << 4);
			}

			/// <summary>
			/// Returns the low nibble, with the values 6 to 15 returned as 0.
			/// </summary>
			public int GetDigitalVideoInterfaceStandardSupported()
			{
				int ret = data[0] & 0x0F;
				if(ret > 0x05)
					ret = 0;
				return ret;
			}

			public void SetDigitalVideoInterfaceStandardSupported(int standard)
			{
				data[0] |= (byte)standard;
			}
		
			/// <summary>
			/// A zero vertical byte selects the landscape form, in which byte 1 holds a ratio; a
			/// zero horizontal byte selects the portrait form, in which byte 2 holds one.
			/// </summary>
			public bool IsAspectRatioLandscape()
			{
				if(data[2] == 0)
					return true;
				return false;
			}

			public bool IsAspectRatioPortrait()
			{
				if(data[1] == 0)
					return true;
				return false;
			}

			public string GetHorizontalScreenSize()
			{
				return data[1].ToString("D");
			}

			public string GetVerticalScreenSize()
			{
				return data[2].ToString("D");
			}

			/// <summary>
			/// The landscape ratio is (byte + 99) / 100, so a byte of 101 reads "2.0000" and a byte
			/// of 0 reads "0.9900".
			/// </summary>
			public string GetAspectRatioLandscape()
			{
				return ((data[1]+99)/100.0f).ToString("F4");
			}
			/// <summary>
			/// The portrait ratio is the reciprocal form: a byte 2 value of 101 gives 100 / 200 =
			/// "0.5000".
			/// </summary>
			public string GetAspectRatioPortrait()
			{
				float t;
				t = 100.0f / (data[2] + 99);
				return String.Format("{0:F4}", t);
			}

			/// <summary>
			/// A byte of 255 is returned as an empty string; any other byte gives (byte + 100) /
			/// 100, so 120 reads "2.2000".
			/// </summary>
			public string GetGamma()
			{
				if(data[3] == 255)  
					return "";
				else
				{
					float ga = (data[3] + 100) / 100.0f;
					return  String.Format("{0:F4}", ga );
				}
			}

			/// <summary>
			/// Inverse of GetGamma: "2.5" gives 250 - 100 = 150, and the byte cast truncates any
			/// fraction. Text that fails to parse leaves byte 3 alone.
			/// </summary>
			public void SetGamma(string gamma)
			{
				try
				{
					data[3] = (byte)(float.Parse(gamma) * 100 - 100);
				}
				catch(Exception err) {}
			}

			public bool IsStandByMode()
			{
				if((data[4] & 0x80) == 0x80)
					return true;
				return false;
			}

			/// <summary>
			/// Rewrites the whole feature byte, which clears suspend, low-power, color type and the
			/// low three flags; call it before the OR setters of byte 4.
			/// </summary>
			public void SetStandByMode(bool isStandBy)
			{
				if(isStandBy)
					data[4] = 0x80;
				else
					data[4] = 0x00;
			}

			public bool IsSuspendMode()
			{
				if((data[4] & 0x40) == 0x40)
					return true;
				return false;
			}

			public void SetSuspendMode()
			{
				data[4] |= 0x40;
			}

			public bool IsVeryLowPower()
			{
				if((data[4] & 0x20) == 0x20)
					return true;
				return false;
			}

			public void SetVeryLowPower()
			{
				data[4] |= 0x20;
			}

			/// <summary>
			/// Reads bits 4-3 of byte 4; GetDigitalColorEncodingFormat reads the same two bits.
			/// </summary>
			public int GetAnalogDisplayColorType()
			{
				return ((data[4] & 0x18) >> 3);
			}

			/// <summary>
			/// ORs the type into bits 4-3 without clearing them.
			/// </summary>
			public void SetAnalogDisplayColorType(int type)
			{
				data[4] |= (byte)(type << 3);
			}
			public int GetDigitalColorEncodingFormat()
			{
				return ((data[4] & 0x18) >> 3);
			}

			public bool IsRGBDefault()
			{
				if((data[4] & 0x04) == 0x04)
					return true;
				return false;
			}

			public bool IsNativePixel()
			{
				if((data[4] & 0x02) == 0x02)
					return true;
				return false;
			}

			public bool IsContinuousFrequency()
			{
				if((data[4] & 0x01) == 0x01)
					return true;
				return false;
			}

			public void SetRGBDefault()
			{
				data[4] |= 0x04;
			}

			public void SetNativePixel()
			{
				data[4] |= 0x02;
			}

			public void SetContinuousFrequency()
			{
				data[4] |= 0x01;
			}

			/// <summary>
			/// decimal.Parse and then an explicit conversion to byte: fractions are truncated, and
			/// values outside 0 to 255 throw OverflowException, which the catch swallows, so the
			/// byte keeps its old value.
			/// </summary>
			public void SetHorizontalScreenSize(string size)
			{
				try
				{
					data[1] =  (byte)decimal.Parse(size);
				}
				catch (Exception err) {}
			}

			public void SetVerticalScreenSize(string size)
			{
				try
				{
					data[2] = (byte)decimal.Parse(size); 
				}
				catch (Exception err) {}
			}

			/// <summary>
			/// Stores ratio * 100 - 99 in the horizontal byte, so "2.0" gives 101, and the cast
			/// truncates. The vertical byte is not touched, and IsAspectRatioLandscape needs it to
			/// be zero.
			/// </summary>
			public void SetAspectRatioLandscape(string size)
			{
				try
				{
					data[1] = (byte)(float.Parse(size) * 100 - 99);
				}
				catch (Exception err) {}
			}

			/// <summary>
			/// Stores 100 / ratio - 99 in the vertical byte, so "0.5" gives 101; the horizontal
			/// byte is not touched.
			/// </summary>
			public void SetAspectRatioPortrait(string size)
			{
				try
				{
					data[2] = (byte)(100 / float.Parse(size) - 99);
				}
				catch (Exception err) {}
			}
		}

		/// <summary>
		/// Holds ten bytes from offset 25 with eight 10-bit chromaticity coordinates: x and y for
		/// red, green, blue and white, in that order. Bytes 0 and 1 each carry the low two bits of
		/// four coordinates, one pair per coordinate from the top bits down. Bytes 2 to 9 carry the
		/// high eight bits in the same order. The getters rebuild each 10-bit value and scale it to
		/// a fraction with ConvertBinToFloat, and SetColors does the reverse for all eight at once.
		/// </summary>
		public class Color_Caracteristics
		{
			byte[] data = new byte[10];	
			
			public Color_Caracteristics()
			{
			}
			
			public Color_Caracteristics(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, data, 0, 10);
			}
		
			public void SetColorCaracteristics(ref byte[] output, int startAt)
			{
				Array.Copy(data, 0, output, startAt, 10);
			}
				//red_x
			public string GetRedX()
			{
				// The high eight bits come from byte 2 shifted up two and the low two bits from
				// bits 7-6 of byte 0. Byte 0 of 0x40 and byte 2 of 0xA0 give 0x281, which is 641 /
				// 1024, printed as "0.6260".
				UInt16 a = (UInt16) (data[2] << 2);
				
				a |= (UInt16)(data[0] >> 6);
				
				float f = ConvertBinToFloat(a);
				return String.Format("{0:F4}", f);	 
			}

			/// <summary>
			/// Overwrites all eight coordinates. Bytes 0 and 1 are cleared first because each
			/// coordinate ORs its low bits into them. Each value goes through ConvertFloatToBin,
			/// Interweave places its low two bits, and the value shifted right by two gives the
			/// high byte. Parsing stops at the first string that fails: coordinates before it are
			/// written, and those after it keep their high bytes but have already lost their low
			/// bits.
			/// </summary>
			public void SetColors(string redx,string redy,string greenx,string greeny,string bluex,string bluey,string whx,string why)
			{
				try
				{
					data[0] = 0; data[1] = 0;
					UInt16 n = ConvertFloatToBin(float.Parse(redx));

					// For 0.625, n is 0x280: its low bits 00 go to bits 7-6 of byte 0, and n >> 2
					// = 0xA0 becomes byte 2.
					data[0] |= Interweave(6, (byte) n); n >>= 2;
					data[2]  = (byte) n;

					n = ConvertFloatToBin(double.Parse(redy));
					data[0] |= Interweave(4, (byte) n); n >>= 2;
					data[3] = (byte) n;

					n = ConvertFloatToBin(double.Parse(greenx));
					data[0] |= Interweave(2, (byte) n); n >>= 2;
					data[4] = (byte) n;

					n = ConvertFloatToBin(double.Parse(greeny));
					data[0] |= Interweave(0, (byte) n); n >>= 2;
					data[5] = (byte) n; 

					n = ConvertFloatToBin(double.Parse(bluex));
					data[1] |= Interweave(6, (byte) n); n >>= 2;
					data[6] = (byte) n; 

					n = ConvertFloatToBin(double.Parse(bluey));
					data[1] |= Interweave(4, (byte) n); n >>= 2;
					data[7] = (byte) n; 

					n = ConvertFloatToBin(double.Parse(whx));
					data[1] |= Interweave(2, (byte) n); n >>= 2;
					data[8] = (byte) n; 

					n = ConvertFloatToBin(double.Parse(why));
					data[1] |= Interweave(0, (byte) n); n >>= 2;
					data[9] = (byte) n; 
				}
				catch (Exception err) {}
			}

			//red_y	
			public string GetRedY()
			{
				// Bits 5-4 of byte 0 supply the low two bits here. The other getters take the next
				// pair down, and byte 1 serves blue and white in the same way.
				UInt16 a = (UInt16) (data[3] << 2);
				
				a |= (UInt16)((data[0] >> 4) & 0x03);
				
				float f = ConvertBinToFloat(a);
				return String.Format("{0:F4}", f);	 
			}

			public string GetGreenX()
			{
				UInt16 a = (UInt16) (data[4] << 2);
				
				a |= (UInt16)((data[0] >> 2) & 0x03);
				
				float f = ConvertBinToFloat(a);
				return String.Format("{0:F4}", f);	 
			}
		
			public string GetGreenY()
			{
				UInt16 a = (UInt16) (data[5] << 2);
				
				a |= (UInt16)(data[0] & 0x03);
				
				float f = ConvertBinToFloat(a);
				return String.Format("{0:F4}", f);	 
			}

			public string GetBlueX()
			{
				UInt16 a = (UInt16) (data[6] << 2);
				
				a |= (UInt16)(data[1] >> 6);
				
				float f = ConvertBinToFloat(a);
				return String.Format("{0:F4}", f);	 
			}

			public string GetBlueY()
			{
				UInt16 a = (UInt16) (data[7] << 2);
				
				a |= (UInt16)((data[1] >> 4)& 0x03);
				
				float f = ConvertBinToFloat(a);
				return String.Format("{0:F4}", f);	 
			}

			public string GetWhiteX()
			{
				UInt16 a = (UInt16) (data[8] << 2);
				
				a |= (UInt16)((data[1] >> 2)& 0x03);
				
				float f = ConvertBinToFloat(a);
				return String.Format("{0:F4}", f);	 
			}

			public string GetWhiteY()
			{
				UInt16 a = (UInt16) (data[9] << 2);
				
				a |= (UInt16)(data[1] & 0x03);
				
				float f = ConvertBinToFloat(a);
				return String.Format("{0:F4}", f);	 
			}
		
			/// <summary>
			/// Reads the ten bits as a binary fraction: bit 9 is worth 1/2, bit 8 is worth 1/4, and
			/// so on down to bit 0 at 1/1024. Bits above bit 9 are ignored. 0x280 has bits 9 and 7
			/// set and gives 0.5 + 0.125 = 0.625.
			/// </summary>
			private static float ConvertBinToFloat(UInt16 bits)
			{
				UInt16 mask = 0x0200;
				float result = 0.0F;

				for(int i=1; i<11; i++) 
				{
					if((bits & mask) == mask)
						result += (float)(1.0 / System.Math.Pow(2, i));
					mask >>= 1;
				}
				return result;
			}

			/// <summary>
			/// Builds a greedy binary expansion from 1/2 down to 1/1024, setting a bit and
			/// subtracting the power each time that power still fits. The loop ends when all ten
			/// bits have been tried or the remainder is 2^-10 or less; a remainder above 2^-11 then
			/// rounds the result up by one. 0.625 sets 0x200 and 0x080 with nothing left, giving
			/// 0x280. Zero or negative input returns 0.
			/// </summary>
			private static UInt16 ConvertFloatToBin(double fval)
			{
				double tmp_val = fval;
				UInt16 result = 0;
				UInt16 bitMask = 0x0200;
		
				double pw;
				int pow = -1;
				while(bitMask != 0 && tmp_val > System.Math.Pow(2, -10))
				{
					pw = System.Math.Pow(2, pow);
					if(tmp_val >= pw)
					{
						result |= bitMask;
						tmp_val -= pw;
					}
					bitMask >>= 1;
					pow--;
				}
				if(tmp_val > System.Math.Pow(2, -11))
					result += 1;
				return result;
			}

			/// <summary>
			/// Moves the low two bits of bdata to the pair starting at bit_loc (6, 4, 2 or 0) and
			/// masks every other bit; the byte shift drops bits pushed past bit 7. For bdata 0x81
			/// at position 6 the result is 0x40. Any other position returns bdata unchanged and
			/// unmasked.
			/// </summary>
			private byte Interweave(byte bit_loc, byte bdata)
			{		
				switch(bit_loc)
				{
					default:
					{
						break;
					}
					case 6:
					{
						bdata <<= 6;
						bdata &= 0xC0;
						break;
					}
					case 4:
					{
						bdata <<= 4;
						bdata &= 0x30;
						break;
					}
					case 2:
					{
						bdata <<= 2;
						bdata &= 0x0C;
						break;
					}
					case 0:
					{
						bdata &= 0x03;
						break;
					}
				}
				return bdata;
			}

		}

		/// <summary>
		/// Holds three flag bytes from offset 35, one bit per listed mode, most significant bit
		/// first in each byte. Each setter rebuilds its byte from scratch, so every flag not passed
		/// as true is cleared.
		/// </summary>
		public class Established_Timings
		{
			byte[] data = new byte[3];
		
			public Established_Timings()
			{
			}

			public Established_Timings(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, data, 0, 3);
			}
			
			public void SetEstablishedTimings(ref byte[] output, int startAt)
			{
				Array.Copy(data, 0, output, startAt, 3);
			}

			public bool Is720x400_70HzIBM()
			{
				if((data[0] & 0x80) == 0x80)
					return true;
				return false;
			}
			
			public bool Is720x400_88HzIBM()
			{
				if((data[0] & 0x40) == 0x40)
					return true;
				return false;
			}

			public bool Is640x480_60HzIBM()
			{
				if((data[0] & 0x20) == 0x20)
					return true;
				return false;
			}

			public bool Is640x480_67HzApple()
			{
				if((data[0] & 0x10) == 0x10)
					return true;
				return false;
			}

			public bool Is640x480_72HzVESA()
			{
				if((data[0] & 0x08) == 0x08)
					return true;
				return false;
			}

			public bool Is640x480_75HzVESA()
			{
				if((data[0] & 0x04) == 0x04)
					return true;
				return false;
			}

			public bool Is800x600_56HzVESA()
			{
				if((data[0] & 0x02) == 0x02)
					return true;
				return false;
			}

			public bool Is800x600_60Hz()
			{
				if((data[0] & 0x01) == 0x01)
					return true;
				return false;
			}

			public void SetEstablishedTimings1st(bool is720x400_70HzIBM, bool is720x400_88HzIBM, 
				bool is640x480_60HzIBM, bool is640x480_67HzApple, bool is640x480_72HzVESA,
				bool is640x480_75HzVESA, bool is800x600_56HzVESA, bool is800x600_60Hz)
			{ 
				data[0] = 0;
				if(is720x400_70HzIBM)
					data[0] |= 0x80;
				if(is720x400_88HzIBM)
					data[0] |= 0x40;
				if(is640x480_60HzIBM)
					data[0] |= 0x20;
				if(is640x480_67HzApple)
					data[0] |= 0x10;
				if(is640x480_72HzVESA)
					data[0] |= 0x08;
				if(is640x480_75HzVESA)
					data[0] |= 0x04;
				if(is800x600_56HzVESA)
					data[0] |= 0x02;
				if(is800x600_60Hz)
					data[0] |= 0x01;
			}

			public bool Is800x600_72HzVESA()
			{
				if((data[1] & 0x80) == 0x80)
					return true;
				return false;
			}

			public bool Is800x600_75HzVESA()
			{
				if((data[1] & 0x40) == 0x40)
					return true;
				return false;
			}

			public bool Is832x624_75HzApple()
			{
				if((data[1] & 0x20) == 0x20)
					return true;
				return false;
			}

			public bool Is1024x768_87HzIBM()
			{
				if((data[1] & 0x10) == 0x10)
					return true;
				return false;
			}

			public bool Is1024x768_60HzVESA()
			{
				if((data[1] & 0x08) == 0x08)
					return true;
				return false;
			}

			public bool Is1024x768_70HzVESA()
			{
				if((data[1] & 0x04) == 0x04)
					return true;
				return false;
			}

			public bool Is1024x768_75HzVESA()
			{
				if((data[1] & 0x02) == 0x02)
					return true;
				return false;
			}

			public bool Is1280x1024_75Hz()
			{
				if((data[1] & 0x01) == 0x01)
					return true;
				return false;
			}

			public void SetEstablishedTimings2nd(bool is800x600_72HzVESA, bool is800x600_75HzVESA, 
				bool is832x624_75HzApple, bool is1024x768_87HzIBM, bool is1024x768_60HzVESA,
				bool is1024x768_70HzVESA, bool is1024x768_75HzVESA, bool is1280x1024_75Hz)
			{
				data[1] = 0;
				if(is800x600_72HzVESA)
					data[1] |= 0x80;
				if(is800x600_75HzVESA)
					data[1] |= 0x40;
				if(is832x624_75HzApple)
					data[1] |= 0x20;
				if(is1024x768_87HzIBM)
					data[1] |= 0x10;
				if(is1024x768_60HzVESA)
					data[1] |= 0x08;
				if(is1024x768_70HzVESA)
					data[1] |= 0x04;
				if(is1024x768_75HzVESA)
					data[1] |= 0x02;
				if(is1280x1024_75Hz)
					data[1] |= 0x01;
			}

			/// <summary>
			/// Clears all of byte 2 and then sets at most bit 7, so its low seven bits are not
			/// kept.
			/// </summary>
			public void SetEstablishedTimings3rd(bool is1152x870_75HzApple)
			{
				data[2] = 0;
				if(is1152x870_75HzApple)
					data[2] |= 0x80;
			}

			public bool Is1152x870_75HzApple()
			{
				if((data[2] & 0x80) == 0x80)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Holds eight two-byte timing slots from offset 38, addressed by index 1 to 8 at byte
		/// (index - 1) * 2. The first byte encodes the width; the second packs an aspect code in
		/// bits 7-6 and the refresh rate minus 60 in bits 5-0. An index outside 1 to 8 runs past
		/// the array and throws, and only the setters with a try block catch that.
		/// </summary>
		public class Standard_Timings
		{
			byte[] data = new byte[16];

			public Standard_Timings()
			{
			}

			public Standard_Timings(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, data, 0, 16);
			}
			
			public void SetStandardTimings(ref byte[] output, int startAt)
			{
				Array.Copy(data, 0, output, startAt, 16);
			}

			/// <summary>
			/// A slot counts as used when its first byte is non-zero; SetStandardTimingUnused
			/// zeroes both of its bytes.
			/// </summary>
			public bool IsStandardTimingUsed(int stdIndex)
			{
				int ind = (stdIndex - 1) * 2;
				if(data[ind] == 0x00)
					return false;
				return true;
			}
			
			public void SetStandardTimingUnused(int stdIndex)
			{
				int ind = (stdIndex - 1) * 2;
				data[ind] = 0x00;
				data[ind + 1] = 0x00;
			}

			/// <summary>
			/// The width is (byte + 31) * 8, so a byte of 129 gives 1280.
			/// </summary>
			public string GetPixels(int stdIndex)
			{
				int ind = (stdIndex - 1) * 2;
				return ((data[ind] + 31) * 8).ToString();
			}

			/// <summary>
			/// Inverse of GetPixels with integer division: "1280" gives 129, and widths that are
			/// not multiples of 8 round down. "248" gives 0, which IsStandardTimingUsed then reads
			/// as unused.
			/// </summary>
			public void SetPixels(int stdIndex, string pixels)
			{
				try
				{
					int ind = (stdIndex - 1) * 2;
					data[ind] = (byte)((Int32.Parse(pixels) / 8) - 31);
				}
				catch(Exception err) {}
			}

			public int GetAspectRatio(int stdIndex)
			{
				int ind = (stdIndex - 1) * 2;
				int ret = ((data[ind + 1] & 0xC0) >> 6);
				return ret;
			}

			/// <summary>
			/// ORs the code into bits 7-6 without clearing them. SetRefreshRate overwrites this
			/// whole byte, so it has to run first.
			/// </summary>
			public void SetAspectRatio(int stdIndex, int aspectR)
			{
				int ind = (stdIndex - 1) * 2;
				data[ind + 1] |= (byte)(aspectR << 6);
			}
		
			/// <summary>
			/// The refresh rate is the low six bits plus 60, so a byte of 0x40 (aspect code 1, rate
			/// bits 0) reads "60".
			/// </summary>
			public string GetRefreshRate(int stdIndex)
			{
				int ind = (stdIndex - 1) * 2;
				return (((data[ind + 1] & 0x3F) + 60)).ToString();
			}

			/// <summary>
			/// Stores rate - 60 over the whole second byte, which also clears the aspect code; "75"
			/// gives 15.
			/// </summary>
			public void SetRefreshRate(int stdIndex, string refreshRate)
			{
				try
				{
					int ind = (stdIndex - 1) * 2;
					data[ind + 1] = (byte)(Int32.Parse(refreshRate) - 60);
				}
				catch(Exception err) {}
			}

		}

		/// <summary>
		/// Holds one 18-byte block from offset 54, 72, 90 or 108. The same bytes are read in two
		/// ways: as a detailed timing when the first two bytes are non-zero, or as a descriptor
		/// with its tag in byte 3 and its payload in bytes 5 to 17. The getters and setters for
		/// every payload layout (text, range limits, color points, color management values, CVT
		/// codes, extra standard timings and timing fields) work on these shared bytes. Nothing
		/// here checks that the layout matches the tag. Several setters OR into shared bytes
		/// without clearing, so the setter that overwrites a byte goes first.
		/// </summary>
		public class Detailed_Timing
		{
			byte[] data = new byte[18];

			System.Text.ASCIIEncoding asciiEnc = new ASCIIEncoding();

			public Detailed_Timing()
			{
			}

			public Detailed_Timing(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, data, 0, 18);
			}
			
			public void SetDetailedTiming(ref byte[] output, int startAt)
			{
				Array.Copy(data, 0, output, startAt, 18);
			}

			/// <summary>
			/// A block whose first two bytes, the pixel clock in timing form, are both zero is
			/// treated as a descriptor.
			/// </summary>
			public bool IsDisplay()
			{
				if(data[0] == 0x00 && data[1] == 0x00)
					return true;
				return false;
			}

			/// <summary>
			/// Zeroes bytes 0 to 4, which covers the clock bytes and the tag; set the tag
			/// afterwards with SetTagNumber.
			/// </summary>
			public void SetDisplay()
			{
				for(int i=0; i<5; i++)
					data[i] = 0;
			}

			public int GetTagNumber()
			{
				return data[3];
			}
		
			public void SetTagNumber(byte tag)
			{
				data[3] = tag;
			}

			/// <summary>
			/// Decodes bytes 5 to 17 as ASCII and returns any 0x0A terminator and trailing spaces
			/// as they are.
			/// </summary>
			public string GetASCIIString()
			{
				return asciiEnc.GetString(data, 5, 13);
			}

			public void SetASCIIString(string str)
			{
				int len = str.Length;
				if(len == 0)
				{
					for(int i=5; i<18; i++)
						data[i] = 0x00;
				}
				else
				{
					// len becomes the index right after the text, which gets a 0x0A terminator,
					// with spaces after it. Text of 13 characters or more fills all 13 bytes,
					// cut at 13 and with no terminator.
					len += 5;
					byte[] ascii = System.Text.Encoding.ASCII.GetBytes(str);
					// Five characters fill bytes 5 to 9, byte 10 gets 0x0A and bytes 11 to 17 get
					// 0x20. The ASCII encoder turns non-ASCII characters into '?'.
					for(int i=5; i<=17; i++)
						if(i == len)
							data[i] = 0x0A;
						else if(i > len)
							data[i] = 0x20;
						else
							data[i] = ascii[i-5];
				}
			}

			/// <summary>
			/// Byte 5, plus 255 when bit 0 of byte 4 is set: a byte of 45 with the flag reads
			/// "300".
			/// </summary>
			public string GetMinVerticalRate()
			{
				int ret = data[5];
				if((data[4] & 0x01) == 0x01)
					ret += 255;
				return (ret).ToString();
			}

			/// <summary>
			/// The minimum and maximum vertical rates go to bytes 5 and 6 and the horizontal ones
			/// to bytes 7 and 8. A value above 255 is stored as value - 255 and sets bit 0, 1, 2 or
			/// 3 of byte 4 respectively, so "300" stores 45 with bit 0. When a later string fails
			/// to parse, fields written before it stay written.
			/// </summary>
			public void SetVerticalRates(string minv, string maxv, string minh, string maxh)
			{
				try
				{
					int min = Int32.Parse(minv);
					int max = Int32.Parse(maxv);
					// The flags are cleared first, so none from an earlier call survive.
					data[4] = 0;
					if(min > 255)
					{
						data[4] = 0x01;
						min -= 255;
					}
					data[5] = (byte) min;
					if(max > 255)
					{
						data[4] |= 0x02;
						max -= 255;
					}
					data[6] = (byte) max;
					min = Int32.Parse(minh);
					max = Int32.Parse(maxh);
					if(min > 255)
					{
						data[4] |= 0x04;
						min -= 255;
					}
					data[7] = (byte) min;
					if(max > 255)
					{
						data[4] |= 0x08;
						max -= 255;
					}
					data[8] = (byte) max;
				}
				catch(Exception err) {}
			}

			public string GetMaxVerticalRate()
			{
				int ret = data[6];
				if((data[4] & 0x02) == 0x02)
					ret += 255;
				return ret.ToString();
			}

			public string GetMinHorizontalRate()
			{
				int ret = data[7];
				if((data[4] & 0x04) == 0x04)
					ret += 255;
				return ret.ToString();
			}

			public string GetMaxHorizontalRate()
			{
				int ret = data[8];
				if((data[4] & 0x08) == 0x08)
					ret += 255;
				return ret.ToString();
			}

			/// <summary>
			/// The pixel clock byte is in units of 10, so a byte of 17 reads "170".
			/// </summary>
			public string GetMaxPixelClock()
			{
				int ret = data[9];
				ret *= 10;
				return ret.ToString();
			}

			/// <summary>
			/// Integer division drops the last digit, so "175" stores 17 and reads back as "170".
			/// </summary>
			public void SetMaxPixelClock(string pixl)
			{
				try
				{
					data[9]  = (byte)(Int32.Parse(pixl) / 10);
				}
				catch(Exception err) {}
			}

			public int GetSupportFlags()
			{
				return data[10];
			}

			/// <summary>
			/// Byte 10 selects the kind of range data. For 0x00 and 0x01, bytes 11 and 12 get 0x0A
			/// and 0x20; for 0x03, byte 11 is cleared and the CVT setters fill the rest; any other
			/// value changes no other byte.
			/// </summary>
			public void SetSupportFlags(byte flags)
			{
				data[10] = flags;
				if(flags == 0x00 || flags == 0x01)
				{
					data[11] = 0x0A;
					data[12] = 0x20;
				}
				else if(flags == 0x03)
					data[11] = 0x00;
			}

			/// <summary>
			/// The frequency byte is in units of two, so a byte of 15 reads "30"; SetGTFFrequency
			/// halves with integer division, so "31" also stores 15.
			/// </summary>
			public string GetGTFFrequency()
			{
				int ret = data[12] * 2;
				return ret.ToString();
			}

			public void SetGTFFrequency(string freq)
			{
				try
				{
					data[12] = (byte) (Int32.Parse(freq) / 2);
				}
				catch(Exception err) {}
			}

			public string GetGTF_Cx2()
			{
				int ret = data[13];
				return ret.ToString();
			}

			public void SetGTF_Cx2(string cx2)
			{
				try
				{
					data[13] = (byte) Int32.Parse(cx2);
				}
				catch(Exception err) {}
			}
		
			/// <summary>
			/// M is 16 bits with the low byte first in bytes 14 and 15: 600 is stored as 0x58 and
			/// 0x02.
			/// </summary>
			public string GetGTF_M()
			{
				int ret = data[14] + (data[15] << 8);
				return ret.ToString();
			}

			public void SetGTF_M(string gtfm)
			{
				try
				{
					int t = Int32.Parse(gtfm);
					data[14] = (byte)t;
					data[15] = (byte)(t >> 8);
				}
				catch(Exception err) {}
			}

			public string GetGTF_K()
			{
				int ret = data[16];
				return ret.ToString();
			}

			public void SetGTF_K(string gtfk)
			{
				try
				{
					data[16] = (byte) Int32.Parse(gtfk);
				}
				catch(Exception err) {}
			}

			public string GetGTF_Jx2()
			{
				int ret = data[17];
				return ret.ToString();
			}

			public void SetGTF_Jx2(string jx2)
			{
				try
				{
					data[17] = (byte) Int32.Parse(jx2);
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// The high nibble of byte 11 is the major version and the low nibble the minor one, so
			/// 0x11 reads "1.1".
			/// </summary>
			public string GetCVTVersion()
			{
				int t = data[11];
				int l = (t >> 4);
				t &= (0x0F);
				return string.Format("{0:D}.{1:D}",l,t);
			}

			/// <summary>
			/// Splits the text at the first dot. Text with no dot makes Substring throw, which
			/// leaves byte 11 unchanged, and a major number above 15 loses its high bits in the
			/// byte shift.
			/// </summary>
			public void SetCVTVersion(string ver)
			{
				try
				{
					int idx = ver.IndexOf('.');
					string tempVer = ver.Substring(0, idx);
					data[11] = (byte) Int32.Parse(tempVer);
					data[11] <<= 4;
					tempVer = ver.Substring(idx+1);
					data[11] |= (byte) Int32.Parse(tempVer);
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// Bits 7-2 of byte 12 count quarter units: a byte of 0x10 gives 4 / 4 = "1.000".
			/// </summary>
			public string GetPixelClockPrecision()
			{
				int pch = (data[12] >> 2);
				return string.Format("{0:F3}", pch / 4.0f);
			}

			/// <summary>
			/// Takes a whole number, multiplies it by 4 and shifts it into bits 7-2, so "1" stores
			/// 0x10. The whole of byte 12 is overwritten, bits 1-0 included, so call this before
			/// SetMaxActivePixels, which ORs into those bits. Fractional text fails Int32.Parse and
			/// leaves the byte as it was.
			/// </summary>
			public void SetPixelClockPrecision(string prec)
			{
				try
				{
					int iPrec = Int32.Parse(prec);
					iPrec *= 4;
					data[12] = (byte)(iPrec << 2);
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// A ten-bit count of 8-pixel units, with bits 1-0 of byte 12 above byte 13: bits 01
			/// and a byte of 0x40 give 320 * 8 = 2560.
			/// </summary>
			public string GetMaxActivePixels()
			{
				int l = ((data[12] & 0x03) << 8) + data[13];
				l *= 8;
				return l.ToString();
			}

			/// <summary>
			/// "2560" gives 320, so byte 13 becomes 0x40 and 1 is ORed into bits 1-0 of byte 12.
			/// </summary>
			public void SetMaxActivePixels(string maxpix)
			{
				try
				{
					int iMP = Int32.Parse(maxpix);
					iMP /= 8;
					data[13] = (byte)(iMP);
					iMP >>= 8;
					data[12] |= (byte)(iMP & 0x03);
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// Bits 7 to 3 of byte 14 flag the five ratios in the order 4:3, 16:9, 16:10, 5:4,
			/// 15:9; SetSupportedAR rebuilds that byte from scratch.
			/// </summary>
			public bool IsSupported43AR()
			{
				int a = data[14];
				if((a & 0x80) == 0x80)
					return true;
				return false;
			}

			public bool IsSupported169AR()
			{
				int a = data[14];
				if((a & 0x40) == 0x40)
					return true;
				return false;
			}

			public bool IsSupported1610AR()
			{
				int a = data[14];
				if((a & 0x20) == 0x20)
					return true;
				return false;
			}

			public bool IsSupported54AR()
			{
				int a = data[14];
				if((a & 0x10) == 0x10)
					return true;
				return false;
			}
		
			public bool IsSupported159AR()
			{
				int a = data[14];
				if((a & 0x08) == 0x08)
					return true;
				return false;
			}

            public void SetSupportedAR(bool isSupported43AR, bool isSupported169AR, bool isSupported1610AR, bool isSupported54AR, bool isSupported159AR)
			{
				data[14] = 0;
				if(isSupported43AR)
					data[14] |= 0x80;
				if(isSupported169AR)
					data[14] |= 0x40;
				if(isSupported1610AR)
					data[14] |= 0x20;
				if(isSupported54AR)
					data[14] |= 0x10;
				if(isSupported159AR)
					data[14] |= 0x08;
			}

			/// <summary>
			/// Returns the top three bits of byte 15.
			/// </summary>
			public int GetPreferredAspectRatio()
			{
				int s = (data[15] >> 5);
				return s;
			}

            /// <summary>
            /// Overwrites byte 15, which clears both blanking flags; set those afterwards.
            /// </summary>
            public void SetPreferredAspectRatio(int prefAR)
			{
				data[15] = (byte)(prefAR << 5);
			}

			public bool IsStandardCVTBlankingSupported()
			{
				int a = data[15];
				if((a & 0x08) == 0x08)
					return true;
				return false;
			}

			public void SetStandardCVTBlankingSupported()
			{
				data[15] |= 0x08;
			}

			public bool IsReducedCVTBlankingSupported()
			{
				int a = data[15];
				if((a & 0x10) == 0x10)
					return true;
				return false;
			}

			public void SetReducedCVTBlankingSupported()
			{
				data[15] |= 0x10;
			}

			public bool IsHorizontalShrink()
			{
				int a = data[16];
				if((a & 0x80) == 0x80)
					return true;
				return false;
			}

			public bool IsHorizontalStretch()
			{
				int a = data[16];
				if((a & 0x40) == 0x40)
					return true;
				return false;
			}

			public bool IsVerticalShrink()
			{
				int a = data[16];
				if((a & 0x20) == 0x20)
					return true;
				return false;
			}

			public bool IsVerticalStretch()
			{
				int a = data[16];
				if((a & 0x10) == 0x10)
					return true;
				return false;
			}

            /// <summary>
            /// Stores the byte as given; the shrink and stretch checks read bits 7 to 4 of it.
            /// </summary>
            public void SetDisplayScalingSupported(byte scale)
			{
				data[16] = scale;
			}

			public string GetPreferredVerticalRefreshRate()
			{
				int a = data[17];
				return a.ToString();
			}

			/// <summary>
			/// Zero is replaced by 1 before it is stored; text that fails to parse leaves byte 17
			/// alone.
			/// </summary>
			public void SetPreferredVerticalRefreshRate(string prefRR)
			{
				try
				{
					int r = Int32.Parse(prefRR);
					if(r == 0)
						r = 1;
					data[17] = (byte)r;
				}
				catch(Exception err){}
			}

			/// <summary>
			/// In the color point layout, point 1 uses byte 5 as its index and is used when that
			/// byte is non-zero; point 2 uses byte 10 and is used only above 1. Each white point
			/// has 10-bit x and y values: the low bytes are in 7 and 8 (or 12 and 13), and the top
			/// two bits of x and y are in bits 3-2 and 1-0 of byte 6 (or 11). Gammas are in bytes 9
			/// and 14.
			/// </summary>
			public bool IsWhitePointIndex1Used()
			{
				if(data[5] == 0)
					return false;
				return true;
			}

			public string GetWhitePointIndexNumber1()
			{
				int s = data[5];
				return s.ToString();
			}

			/// <summary>
			/// Bits 3-2 of byte 6, shifted up six, become bits 9-8: byte 6 of 0x04 and byte 7 of
			/// 0x40 give 0x140 = 320, which calcXY turns into "0.312500".
			/// </summary>
			public string GetWhiteX1()
			{
				int temp = ((data[6] & 0x0C) << 6) + data[7];
				float result = calcXY(temp);
				return String.Format("{0:F6}", result);
			}

			public string GetWhiteY1()
			{
				int temp = ((data[6] & 0x03) << 8) + data[8];
				float result = calcXY(temp);
				return String.Format("{0:F6}", result);
			}

			/// <summary>
			/// Gamma is (byte + 100) / 100, so 120 gives "2.200"; unlike GetGamma in
			/// Basic_Display_Params, 255 has no special meaning here.
			/// </summary>
			public string GetGamma1()
			{
				int a = data[9];
				float result = (a + 100) / 100.0f;
				return String.Format("{0:F3}", result);
			}

			public bool IsWhitePointIndex2Used()
			{
				if(data[10] <= 0x01)
					return false;
				return true;
			}
		
			public string GetWhitePointIndexNumber2()
			{
				int s = data[10];
				return s.ToString();
			}
			
			public string GetWhiteX2()
			{
				int temp = ((data[11] & 0x0C) << 6) + data[12];
				float result = calcXY(temp);
				return String.Format("{0:F6}", result);
			}

			public string GetWhiteY2()
			{
				int temp = ((data[11] & 0x03) << 8) + data[13];
				float result = calcXY(temp);
				return String.Format("{0:F6}", result);
			}

			public string GetGamma2()
			{
				int a = data[14];
				float result = (a + 100) / 100.0f;
				return String.Format("{0:F3}", result);
			}

			/// <summary>
			/// A greedy binary fraction from 2^-1 (bit 9) down to 2^-10 (bit 0), with no rounding
			/// step like the one in ConvertFloatToBin, so any remainder below 2^-10 is dropped.
			/// 0.3125 sets bits 8 and 6, giving 320.
			/// </summary>
			private static UInt16 XYcalc(float val)
			{
				float pw;
				UInt16 result = 0;
				int bitNo = 9;
		
				for(float pos = -1; pos >= -10; pos--, bitNo--)
				{
					pw = (float)System.Math.Pow(2.0, pos);
					if(val >= pw)
					{
						result |= (UInt16)(1<<bitNo);
						val -= pw;
					}
				}
				return result;
			}
		
			public void SetCPD1Unused()
			{
				data[5] = 0;
			}
		
			public void SetCPD2Unused()
			{
				data[10] = 0;
			}
			
			/// <summary>
			/// Writes both color points. An index 1 of 0 becomes 1 and an index 2 below 2 becomes
			/// 2, so after a complete call both IsWhitePointIndex checks return true. Null
			/// coordinates count as 0.0. Each gamma is clamped to 1.0 to 3.54 and stored as gamma *
			/// 100 - 100, so 3.54 gives 254. Byte 15 is set to 10 at the end, and a parse failure
			/// leaves the bytes written before it.
			/// </summary>
			public void SetCPD(string pointIndex1,string whitex1,string whitey1,string gamma1,
				string pointIndex2,string whitex2,string whitey2,string gamma2)
			{
				try
				{
					data[5] = (byte)Int32.Parse(pointIndex1);
					if(data[5] == 0)
						data[5] = 1;
					data[6] = 0;
					if(whitex1 == null)
						whitex1 = "0.0";
					UInt16 val = XYcalc(float.Parse(whitex1));
					data[7] = (byte)val;
					// (val >> 6) & 0x0C moves bits 9-8 of x down to bits 3-2. Byte 6 is rebuilt
					// from scratch at this point, so the bits of y are ORed in after it.
					byte b = (byte)((val >> 6) & 0x0C);
					data[6] = b;
					if(whitey1 == null)
						whitey1 = "0.0";
					val = XYcalc(float.Parse(whitey1));
					data[8] = (byte)val;
					data[6] |= (byte)((val >> 8) & 0x03);
					float c = float.Parse(gamma1);
					if(c < 1.0)
						c = 1;
					else if(c > 3.54)
						c = (float)3.54;
					data[9] = (byte)((c * 100) - 100);
					data[10] = (byte)Int32.Parse(pointIndex2);
					if(data[10] < 2)
						data[10] = 2;
					if(whitex2 == null)
						whitex2 = "0.0";
					val = XYcalc(float.Parse(whitex2));
					data[12] = (byte)val;
					data[11] = (byte)((val >> 6) & 0x0C);
					if(whitey2 == null)
						whitey2 = "0.0";
					val = XYcalc(float.Parse(whitey2));
					data[13] = (byte)val;
					data[11] |= (byte)((val >> 8) & 0x03);
					c = float.Parse(gamma2);
					if(c < 1.0)
						c = 1;
					else if(c > 3.54)
						c = (float)3.54;
					data[14] = (byte)((c * 100) - 100);
					data[15] = 10;
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// 320 has bits 8 and 6 set and gives 0.25 + 0.0625 = 0.3125, the inverse of XYcalc.
			/// </summary>
			private static float calcXY(int val)
			{
				float ans = 0;
				int bitNo = 0;
		
				// Bit 0 is worth 2^-10 and bit 9 is worth 2^-1, the same scale as
				// ConvertBinToFloat.
				for(float pos = -10; pos <= -1; pos++, bitNo++)
					if((val & (1<<bitNo)) != 0)
						ans += (float)System.Math.Pow(2.0, pos);
				return ans;
			}

			/// <summary>
			/// Bytes 6 and 7 form a 16-bit value with the low byte first; the other five getters
			/// read the next pairs up to bytes 16 and 17.
			/// </summary>
			public string GetRedA3()
			{
				int ret = data[6];
				ret += (data[7] << 8);
				return ret.ToString();
			}
		
			public string GetRedA2()
			{
				int ret = data[8];
				ret += (data[9] << 8);
				return ret.ToString();
			}
		
			public string GetGreenA3()
			{
				int ret = data[10];
				ret += (data[11] << 8);
				return ret.ToString();
			}
		
			public string GetGreenA2()
			{
				int ret = data[12];
				ret += (data[13] << 8);
				return ret.ToString();
			}
		
			public string GetBlueA3()
			{
				int ret = data[14];
				ret += (data[15] << 8);
				return ret.ToString();
			}
			
			public string GetBlueA2()
			{
				int ret = data[16];
				ret += (data[17] << 8);
				return ret.ToString();
			}

			/// <summary>
			/// Sets byte 5 to 0x03 and then writes each string's low and high bytes, parsing each
			/// string twice. Values outside 0 to 65535 keep only their low 16 bits. A string that
			/// fails to parse stops the writes, and the pairs before it stay set.
			/// </summary>
			public void SetDCMColors(string reda3,string reda2,string greena3,string greena2,string bluea3,string bluea2)
			{
				try
				{
					data[5] = 0x03;
					data[6] = (byte) Int32.Parse(reda3);
					data[7] = (byte)(Int32.Parse(reda3) >> 8);
					data[8] = (byte) Int32.Parse(reda2);
					data[9] = (byte)(Int32.Parse(reda2) >> 8);
					data[10] = (byte) Int32.Parse(greena3);
					data[11] = (byte)(Int32.Parse(greena3) >> 8);
					data[12] = (byte) Int32.Parse(greena2);
					data[13] = (byte)(Int32.Parse(greena2) >> 8);
					data[14] = (byte) Int32.Parse(bluea3);
					data[15] = (byte)(Int32.Parse(bluea3) >> 8);
					data[16] = (byte) Int32.Parse(bluea2);
					data[17] = (byte)(Int32.Parse(bluea2) >> 8);
				}
				catch(Exception err) {}
			}

			public byte GetBitDefinitions1()
			{
				return (data[6]);
			}

			/// <summary>
			/// Of the six bit-definition setters, only this one also writes 0x0A into byte 5; the
			/// others touch only their own byte.
			/// </summary>
			public void SetBitDefinitions1(byte et1)
			{
				data[5] = 0x0A;
				data[6] = et1;
			}

			public byte GetBitDefinitions2()
			{
				return (data[7]);
			}

			public void SetBitDefinitions2(byte et1)
			{
				data[7] = et1;
			}

			public byte GetBitDefinitions3()
			{
				return (data[8]);
			}

			public void SetBitDefinitions3(byte et1)
			{
				data[8] = et1;
			}
		
			public byte GetBitDefinitions4()
			{
				return (data[9]);
			}

			public void SetBitDefinitions4(byte et1)
			{
				data[9] = et1;
			}

			public byte GetBitDefinitions5()
			{
				return (data[10]);
			}
			public void SetBitDefinitions5(byte et1)
			{
				data[10] = et1;
			}

			public byte GetBitDefinitions6()
			{
				return (data[11]);
			}

			public void SetBitDefinitions6(byte et1)
			{
				data[11] = et1;
			}

			/// <summary>
			/// Four 3-byte CVT codes start at byte 6, at 6 + (index - 1) * 3 for index 1 to 4; a
			/// code is unused when all three of its bytes are zero.
			/// </summary>
			public bool IsCVT3DescriptorUsed(int descriptorIndex)
			{
				int ind = (descriptorIndex - 1) * 3;
				if(data[6 + ind] == 0x00 && data[7 + ind] == 0x00 && data[8 + ind] == 0x00)
					return false;
				return true;
			}

			/// <summary>
			/// Lines are stored as lines / 2 - 1 in 12 bits: the low eight in the first byte and
			/// the high four in the top nibble of the second. A first byte of 0x1B with 0x20 in the
			/// second gives 539, and (539 + 1) * 2 = "1080".
			/// </summary>
			public string GetAddressableLines(int descriptorIndex)
			{
				int ind = (descriptorIndex - 1) * 3;
				int lines = (data[7 + ind] & 0xF0) << 4;
				lines += data[6 + ind];
				lines = (lines + 1) * 2;
				return lines.ToString();
			}

			/// <summary>
			/// Also sets byte 5 to 0x01. "1080" gives 539 = 0x21B: 0x1B goes to the first byte, and
			/// (539 &gt;&gt; 4) &amp; 0xF0 = 0x20 replaces the top nibble of the second byte, whose
			/// low nibble with the aspect bits is kept.
			/// </summary>
			public void SetAddressableLines(int descriptorIndex, string alines)
			{
				try
				{
					data[5] = 0x01;
					int idx = (descriptorIndex - 1) * 3;
					int lines = Int32.Parse(alines) / 2 - 1;
					data[6 + idx] = (byte)lines;
					data[7 + idx] = (byte)((data[7 + idx] & 0x0F) | ((lines >> 4) & 0xF0));
				}
				catch(Exception err) {}
			}

			public int GetCVTAspectRatio(int descriptorIndex)
			{
				int ind = (descriptorIndex - 1) * 3;
				int ret = (data[7 + ind] >> 2) & 0x03;
				return ret;
			}

			public void SetCVTAspectRatio(int descriptorIndex, int ar)
			{
				int ind = (descriptorIndex - 1) * 3;
				data[7 + ind] = (byte)((data[7 + ind] & 0xF3) | (ar << 2));
			}

			public int GetPrefferedVerticalRate(int descriptorIndex)
			{
				int ind = (descriptorIndex - 1) * 3;
				int ret = (data[8 + ind] >> 5);
				return ret;
			}

			/// <summary>
			/// Overwrites the third byte, which clears the rate and blanking bits in 4-0; set those
			/// afterwards with SetSupportedVRateAndBlankingStyle, which ORs.
			/// </summary>
			public void SetPrefferedVerticalRate(int descriptorIndex, int prefVer)
			{
				int ind = (descriptorIndex - 1) * 3;
				data[8 + ind] = (byte)(prefVer << 5);
			}

			public byte GetSupportedVRateAndBlankingStyle(int descriptorIndex)
			{
				int ind = (descriptorIndex - 1) * 3;
				return (byte)(data[8 + ind] & 0x1F);
			}

            public void SetSupportedVRateAndBlankingStyle(int descriptorIndex, byte vrate)
            {
                int ind = (descriptorIndex - 1) * 3;
                data[8 + ind] |= vrate;
            }

            /// <summary>
            /// Standard timings numbered from 9 upward map to byte (index - 9) * 2 + 5, so index 9
            /// uses bytes 5 and 6 and index 14 uses bytes 15 and 16. The encoding matches
            /// Standard_Timings, but this used check and SetStandardTimingUnused look only at the
            /// first byte of a pair.
            /// </summary>
            public bool IsStandardTimingUsed(int stdIndex)
			{
				int ind = (stdIndex - 9) * 2 + 5;
				if(data[ind] == 0x00)
					return false;
				return true;
			}
			
			public void SetStandardTimingUnused(int stdIndex)
			{
				int ind = (stdIndex - 9) * 2 + 5;
				data[ind] = 0x00;
			}

			public string GetPixels(int stdIndex)
			{
				int ind = (stdIndex - 9) * 2 + 5;
				return ((data[ind] + 31) * 8).ToString();
			}

			public void SetPixels(int stdIndex, string pixels)
			{
				try
				{
					int ind = (stdIndex - 9) * 2 + 5;
					data[ind] = (byte)((Int32.Parse(pixels) / 8) - 31);
				}
				catch(Exception err) {}
			}

			public int GetAspectRatio(int stdIndex)
			{
				int ind = (stdIndex - 9) * 2 + 5;
				int ret = (data[ind + 1] & 0xC0) >> 6;
				return ret;
			}

			public string GetRefreshRate(int stdIndex)
			{
				int ind = (stdIndex - 9) * 2 + 5;
				return (((data[ind + 1] & 0x3F) + 60)).ToString();
			}

			/// <summary>
			/// ORs into bits 7-6; SetRefreshRate overwrites the same byte, so it has to run first.
			/// </summary>
			public void SetAspectRatio(int stdIndex, int aspectR)
			{
				int ind = (stdIndex - 9) * 2 + 5;
				data[ind + 1] |= (byte)(aspectR << 6);
			}

			public void SetRefreshRate(int stdIndex, string refreshRate)
			{
				try
				{
					int ind = (stdIndex - 9) * 2 + 5;
					data[ind + 1] = (byte)(Int32.Parse(refreshRate) - 60);
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// Bytes 0 and 1 hold the clock in units of 10 with the low byte first: 0x02 and 0x3A
			/// make 14850, which reads "148500".
			/// </summary>
			public string GetPixelClock()
			{
				UInt16 pixel = 0;
				int ret;

				pixel = (UInt16)data[0];
				pixel += (UInt16) (data[1] << 8);
			
				ret = pixel;
				ret *= 10;
				return ret.ToString();
			}

			/// <summary>
			/// "148500" divides to 14850 = 0x3A02, stored as 0x02 and then 0x3A, so the last digit
			/// is dropped; values above 655359 keep only the low 16 bits of the quotient.
			/// </summary>
			public void SetPixelClock(string pixel)
			{
				try
				{
					MyUnion ch;
					ch = new MyUnion();
					ch.w = (UInt16) (Int32.Parse(pixel) / 10);

					data[0] = ch.a;
					data[1] = ch.b;
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// Twelve bits: byte 2 is the low part and the top nibble of byte 4 the high part. 1920
			/// = 0x780 is a byte 2 of 0x80 with 7 in the nibble.
			/// </summary>
			public string GetHorizontalAddressableVideo()
			{
				UInt16 ret;

				ret = (UInt16) data[2];
				ret += (UInt16)((data[4] >> 4) << 8);
				
				return ret.ToString();
			}

			/// <summary>
			/// Keeps the low nibble of byte 4, which holds the high bits of the horizontal
			/// blanking.
			/// </summary>
			public void SetHorizontalAddressableVideo(string hav)
			{
				try
				{
					MyUnion ch;
					ch = new MyUnion();
					ch.w = (UInt16) Int32.Parse(hav);
					data[2] = ch.a;
					data[4] = (byte) ((data[4] & 0x0F) | (ch.b << 4));
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// Blanking uses byte 3 and the low nibble of byte 4: 280 = 0x118 is a byte of 0x18
			/// with 1 in the nibble.
			/// </summary>
			public string GetHorizontalBlanking()
			{
				UInt16 ret;

				ret = (UInt16) data[3];
				ret += (UInt16) ((data[4] & 0x0F) << 8);
				
				return ret.ToString();
			}

			public void SetHorizontalBlanking(string hblnk)
			{
				try
				{
					MyUnion ch;
					ch = new MyUnion();
					ch.w = (UInt16) Int32.Parse(hblnk);
					data[3] = ch.a;
					data[4] = (byte) ((data[4] & 0xF0) | (ch.b & 0x0F));
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// The vertical values use bytes 5, 6 and 7 with the same split as the horizontal ones.
			/// </summary>
			public string GetVerticalAddressableVideo()
			{
				UInt16 ret;

				ret = (UInt16) data[5];
				ret += (UInt16)((data[7] >> 4) << 8);

				return ret.ToString();
			}

			public void SetVerticalAddressableVideo(string vav)
			{
				try
				{
					MyUnion ch;
					ch = new MyUnion();
					ch.w = (UInt16) Int32.Parse(vav);
					data[5] = ch.a;
					data[7] = (byte) ((data[7] & 0x0F) | (ch.b << 4));
				}
				catch(Exception err) {}
			}
		
			public string GetVerticalBlanking()
			{
				UInt16 ret;

				ret = (UInt16) data[6];
				ret += (UInt16) ((data[7] & 0x0F) << 8);

				return ret.ToString();
			}

			public void SetVerticalBlanking(string vertBlnk)
			{
				try
				{
					MyUnion ch;
					ch = new MyUnion();
					ch.w = (UInt16) Int32.Parse(vertBlnk);
					data[6] = ch.a;
					data[7] = (byte) ((data[7] & 0xF0) | (ch.b & 0x0F));
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// Takes the clock value * 10 * 1000 and divides it by the frame total, horizontal
			/// (active plus blanking) times vertical (active plus blanking). A clock of 14850 with
			/// 1920 + 280 by 1080 + 45 gives 148,500,000 / 2,475,000 = 60. The integer division
			/// truncates, and a zero total returns 0 instead of dividing.
			/// </summary>
			public int GetRefreshRate()
			{
				float pixel =0;
				int ret;
				UInt16 ha_val, hb_val;
				UInt16 va_val, vb_val;
				
				pixel = (float) data[0];
				pixel += (UInt16) (data[1] << 8);
				
				ret = (int)pixel;
				ret *= 10;
				
				ha_val = (UInt16) data[2];
				ha_val += (UInt16)((data[4] >> 4) << 8);
				
				hb_val = (UInt16) data[3];
				hb_val += (UInt16) ((data[4] & 0x0F) << 8);
				ha_val += hb_val;
	
				va_val = (UInt16) data[5];
				va_val += (UInt16)((data[7] >> 4) << 8);
								
				vb_val = (UInt16) data[6];
				vb_val += (UInt16) ((data[7] & 0x0F) << 8);
				va_val += vb_val;
								
				ret *= 1000;
				if(ha_val*va_val != 0)
					ret /= ha_val*va_val;
				else
					ret = 0;

				return ret;	
			}
			
			/// <summary>
			/// Ten bits: byte 8 is the low part and bits 7-6 of byte 11 the high part.
			/// </summary>
			public string GetHorizontalFrontPorch()
			{
				UInt16 ret;

				ret = (UInt16) data[8];
				ret += (UInt16)((data[11] >> 6) << 8);
				
				return ret.ToString();
			}

			/// <summary>
			/// The two high bits go into bits 7-6 of byte 11, and bits 5-0, which belong to the
			/// other fields, are kept.
			/// </summary>
			public void SetHorizontalFrontPorch(string frontp)
			{
				try
				{
					MyUnion ch;
					ch = new MyUnion();
					ch.w = (UInt16) Int32.Parse(frontp);
					data[8] = ch.a;
					data[11] = (byte) ((data[11] & 0x3F) | (ch.b << 6));
				}
				catch(Exception err) {}
			}
		
			/// <summary>
			/// Ten bits: byte 9 is the low part and bits 5-4 of byte 11 the high part.
			/// </summary>
			public string GetHorizontalSyncPulse()
			{
				UInt16 ret;

				ret = (UInt16) data[9];
				ret += (UInt16)(((data[11] >> 4) & 0x03) << 8);
				
				return ret.ToString();
			}

			public void SetHorizontalSyncPulse(string hsyncp)
			{
				try
				{
					MyUnion ch;
					ch = new MyUnion();
					ch.w = (UInt16) Int32.Parse(hsyncp);
					data[9] = ch.a;
					data[11] = (byte) ((data[11] & 0xCF) | (ch.b << 4));
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// Six bits: the low four come from the top nibble of byte 10 and the high two from
			/// bits 3-2 of byte 11. 36 = 0x24 is a nibble of 4 with 2 in byte 11.
			/// </summary>
			public string GetVerticalFrontPorch()
			{
				UInt16 ret;
			
				ret = (UInt16) (data[10] >> 4);
				ret += (UInt16)(((data[11] >> 2) & 0x03) << 4);
				
				return ret.ToString();
			}

			/// <summary>
			/// For "36" the top nibble of byte 10 gets 4, and after the shift the 2 goes to bits
			/// 3-2 of byte 11; the other bits of both bytes are kept.
			/// </summary>
			public void SetVerticalFrontPorch(string vertfporch)
			{
				try
				{
					byte t = (byte) Int32.Parse(vertfporch);
					data[10] = (byte) ((data[10] & 0x0F) | (t << 4));
					t >>= 4;
					data[11] = (byte) ((data[11] & 0xF3) | (t << 2));
				}
				catch(Exception err) {}
			}

			/// <summary>
			/// Six bits: the low nibble of byte 10 plus bits 1-0 of byte 11 as the high part.
			/// </summary>
			public string GetVerticalSyncPulse()
			{
				UInt16 ret;
			
				ret = (UInt16) (data[10] & 0x0F);
				ret += (UInt16)((data[11] & 0x03) << 4);
				
				return ret.ToString();
			}

			public void SetVerticalSyncPulse(string vertsyncp)
			{
				try
				{
					byte t = (byte) Int32.Parse(vertsyncp);
					data[10] = (byte) ((data[10] & 0xF0) | (t & 0x0F));
					t >>= 4;
					data[11] = (byte) ((data[11] & 0xFC) | t);
				}
				catch(Exception err) {}
			}

		
			/// <summary>
			/// The image size uses byte 12 with the top nibble of byte 14; the vertical size uses
			/// byte 13 with the low nibble.
			/// </summary>
			public string GetHorizontalAddressableVideoImageSize()
			{
				UInt16 ret;

				ret = (UInt16) data[12];
				ret += (UInt16)((data[14] >> 4) << 8);
			
				return ret.ToString();
			}

			public void SetHorizontalAddressableVideoImageSize(string horz)
			{
				try
				{
					MyUnion ch;
					ch = new MyUnion();
					ch.w = (UInt16) Int32.Parse(horz);
					data[12] = ch.a;
					data[14] = (byte) ((data[14] & 0x0F) | (ch.b << 4));
				}
				catch(Exception err) {}
			}
		
			public string GetVerticalAddressableVideoImageSize()
			{
				UInt16 ret;

				ret = (UInt16) data[13];
				ret += (UInt16)((data[14] & 0x0F) << 8);	
		
				return ret.ToString();
			}

			public void SetVerticalAddressableVideoImageSize(string vertadd)
			{
				try
				{
					MyUnion ch;
					ch = new MyUnion();
					ch.w = (UInt16) Int32.Parse(vertadd);
					data[13] = ch.a;
					data[14] = (byte) ((data[14] & 0xF0) | ch.b);
				}
				catch(Exception err) {}
			}

			public string GetRightHorizontalBorder()
			{
				UInt16 ret;
				ret = (UInt16) data[15];
				return ret.ToString();
			}

			public void SetRightHorizontalBorder(string rhorz)
			{
				try
				{
					data[15] = (byte) Int32.Parse(rhorz);
				}
				catch(Exception err) {}
			}

			public string GetTopVerticalBorder()
			{
				UInt16 ret;
				ret = (UInt16) data[16];
				return ret.ToString();
			}

			public void SetTopVerticalBorder(string vBord)
			{
				try
				{
					data[16] = (byte) Int32.Parse(vBord);
				}
				catch(Exception err) {}
			}
			public bool IsInterlaced()
			{
				if((data[17] & 0x80) == 0x80)
					return true;
				return false;
			}

			/// <summary>
			/// Overwrites byte 17, which clears the stereo and sync bits; call it before
			/// SetStereoViewingSupport and SetSyncSignalDefinitions, which OR.
			/// </summary>
			public void SetInterlaced(bool isInterlaced)
			{
				if(isInterlaced)
					data[17] = 0x80;
				else
					data[17] = 0x00;
			}

            /// <summary>
            /// A byte 17 of 0x41 reads as 4; bit 7 and bits 4-1 do not affect the result.
            /// </summary>
            public int GetStereoViewingSupport()
			{
				// Maps the bit 6-5 pattern together with bit 0 to codes 0 to 6, the inverse of
				// SetStereoViewingSupport.
				if((data[17] & 0x60) == 0x00)
					return 0;
				else if((data[17] & 0x60) == 0x20)
				{
					if((data[17] & 0x01) == 0x00)
						return 1;
					else
						return 3;
				}
				else if((data[17] & 0x60) == 0x40)
				{
					if((data[17] & 0x01) == 0x00)
						return 2;
					else
						return 4;
				}
				else
				{
					if((data[17] & 0x01) == 0x00)
						return 5;
					else
						return 6;
				}
			}

            /// <summary>
            /// ORs the pattern for codes 1 to 6 into byte 17. Code 0 and any unknown code add
            /// nothing and clear nothing.
            /// </summary>
            public void SetStereoViewingSupport(int support)
			{
				switch(support)
				{
					case 0:
						break;
					case 1:
						data[17] |= 0x20;
						break;
					case 2:
						data[17] |= 0x40;
						break;
					case 3:
						data[17] |= 0x21;
						break;
					case 4:
						data[17] |= 0x41;
						break;
					case 5:
						data[17] |= 0x60;
						break;
					case 6:
						data[17] |= 0x61;
						break;
				}
			}

			public byte GetSyncSignalDefinitions()
			{
				return data[17];
			}

            /// <summary>
            /// ORs the signal bits into byte 17 without clearing any.
            /// </summary>
            public void SetSyncSignalDefinitions(byte signal)
			{
				data[17] |= signal;
			}
		}
		
		public class Extension_Block_Count
		{
			byte[] data = new byte[1];

			public Extension_Block_Count()
			{
			}

			public Extension_Block_Count(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, data, 0, 1);
			}
			
			public void SetExtentionBlockCount(ref byte[] output, int startAt)
			{
				Array.Copy(data, 0, output, startAt, 1);
			}

			public int GetNumExtensions()
			{
				return data[0];
			}

			/// <summary>
			/// The byte cast keeps the low eight bits of the number.
			/// </summary>
			public void SetNumExtensions(int number)
			{
				data[0] = (byte) number;
			}
		}

		public class Check_Sum
		{
			public Check_Sum()
			{
			}

			/// <summary>
			/// The data field declared below is initialized before this constructor body runs, so
			/// the copy has a target.
			/// </summary>
			public Check_Sum(byte[] input, int startAt)
			{
				Array.Copy(input, startAt, data, 0, 1);
			}

			byte[] data = new byte[1];
		
			/// <summary>
			/// Reports the byte loaded from offset 127, as two hex digits, until SetCheckSum
			/// recomputes it.
			/// </summary>
			public string GetCheckSum()
			{
				return String.Format("{0:X2}", data[0]);
			}

			/// <summary>
			/// Adds bytes 0 to 126 in byte arithmetic, which wraps modulo 256, and stores 256 minus
			/// that sum so that all 128 bytes add up to zero modulo 256. A sum of 0x37 stores 0xC9;
			/// a sum of 0 gives 256, which the byte cast turns into 0. The result goes both into
			/// this object and into byte 127 of output, so this call has to come after every other
			/// write.
			/// </summary>
			public void SetCheckSum(ref byte[] output)
			{
				byte result = 0;
				for(int i=0; i<127; i++)
					result += output[i];
				int tmp = 256 - result;
				data[0] = (byte)tmp;
				Array.Copy(data, 0, output, 127, 1);
			}
		}

		//main class members
		private MyVendorPI vendor_product_identification;
		private MyVersionAndRevision version_and_revision;
		private MyBasicDisplayParams basic_display_params;
		private MyColorCaracteristics color_caracteristics;
		private MyEstablishedTimings established_timings;
		private MyStandardTimings standard_timings;
		private MyDetailedTiming detailed_timing1;
		private MyDetailedTiming detailed_timing2;
		private MyDetailedTiming detailed_timing3;
		private MyDetailedTiming detailed_timing4;
		private MyExtensionBlockCount extension_block_count;
		private MyCheckSum check_sum;
		
		/// <summary>
		/// Working copy of the whole block. The sub-objects hold their own copies, so their edits
		/// reach this buffer only through GetEDIDEditor.
		/// </summary>
		private byte[] data = new byte[128];
		/// <summary>
		/// Fixed eight-byte header pattern that IsHeaderValid compares with bytes 0 to 7 and
		/// MakeHeaderValid copies into them.
		/// </summary>
		private byte[] Header = new byte[] {0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00};

		//constructors
		public EDID_Editor()
		{
			// Every sub-object and the buffer start at zero, the header included; after
			// MakeHeaderValid and GetEDIDEditor the block holds the header, any edits and the
			// checksum.
			this.vendor_product_identification = new MyVendorPI();
			this.version_and_revision = new MyVersionAndRevision();
			this.basic_display_params = new MyBasicDisplayParams();
			this.color_caracteristics = new MyColorCaracteristics();
			this.established_timings = new MyEstablishedTimings();
			this.standard_timings = new MyStandardTimings();
			this.detailed_timing1 = new MyDetailedTiming();
			this.detailed_timing2 = new MyDetailedTiming();
			this.detailed_timing3 = new MyDetailedTiming();
			this.detailed_timing4 = new MyDetailedTiming();
			this.extension_block_count = new MyExtensionBlockCount();
			this.check_sum = new MyCheckSum();
		}

		/// <summary>
		/// Input must hold at least 128 bytes, and only the first 128 are copied. Each sub-object
		/// then copies its own range from this buffer, so later changes to input do not reach the
		/// editor.
		/// </summary>
		public EDID_Editor(byte[] input)
		{
			Array.Copy(input, data, 128);
			this.vendor_product_identification = new MyVendorPI(data,8);
			this.version_and_revision = new MyVersionAndRevision(data,18);
			this.basic_display_params = new MyBasicDisplayParams(data,20);
			this.color_caracteristics = new MyColorCaracteristics(data,25);
			this.established_timings = new MyEstablishedTimings(data,35);
			this.standard_timings = new MyStandardTimings(data,38);
			this.detailed_timing1 = new MyDetailedTiming(data,54);
			this.detailed_timing2 = new MyDetailedTiming(data,72);
			this.detailed_timing3 = new MyDetailedTiming(data,90);
			this.detailed_timing4 = new MyDetailedTiming(data,108);
			this.extension_block_count = new MyExtensionBlockCount(data,126);
			this.check_sum = new MyCheckSum(data,127);
		}

		/// <summary>
		/// Generates 128 bytes array with all editor settings in it
		/// </summary>
		/// <param name="output">New EDID</param>
		public void GetEDIDEditor(ref byte[] output)
		{
			// Each sub-object writes its slice back. Header bytes 0 to 7 are not part of any slice
			// and stay as loaded or as MakeHeaderValid set them. The checksum call reads the whole
			// buffer, so it has to stay after all of these writes.
			this.vendor_product_identification.SetVendorProductIdentification(ref data,8);
			this.version_and_revision.SetVersionAndRevision(ref data,18);
			this.basic_display_params.SetBasicDisplayParams(ref data,20);
			this.color_caracteristics.SetColorCaracteristics(ref data,25);
			this.established_timings.SetEstablishedTimings(ref data,35);
			this.standard_timings.SetStandardTimings(ref data,38);
			this.detailed_timing1.SetDetailedTiming(ref data,54);
			this.detailed_timing2.SetDetailedTiming(ref data,72);
			this.detailed_timing3.SetDetailedTiming(ref data,90);
			this.detailed_timing4.SetDetailedTiming(ref data,108);
			this.extension_block_count.SetExtentionBlockCount(ref data,126);
			this.check_sum.SetCheckSum(ref data);
			// Output must hold at least 128 bytes.
			Array.Copy(data, output, 128);
		}

		/// <summary>
		/// Compares the buffer's first eight bytes with the header; the sub-objects never write
		/// these bytes, so the result does not depend on GetEDIDEditor.
		/// </summary>
		public bool IsHeaderValid()
		{
			for(int i=0; i<8; i++)
				if(this.Header[i] != this.data[i])
					return false;
			return true;
		}
		/// <summary>
		/// Changes only the buffer, so the new header shows up in the output of the next
		/// GetEDIDEditor call.
		/// </summary>
		public void MakeHeaderValid()
		{
			for(int i=0; i<8; i++)
				this.data[i] = this.Header[i];
		}

		//get functions
		public MyVendorPI GetVendorProductIdentification()
		{
			// The accessors return the live sub-objects, so setters called on them change this
			// editor's next output.
			return this.vendor_product_identification;
		}
		public MyVersionAndRevision GetVersionAndRevision()
		{
			return this.version_and_revision;
		}
		public MyBasicDisplayParams GetBasicDisplayParams()
		{
			return this.basic_display_params;
		}
		public MyColorCaracteristics GetColorCaracteristics()
		{
			return this.color_caracteristics;
		}
		public MyEstablishedTimings GetEstablishedTimings()
		{
			return this.established_timings;
		}
		public MyStandardTimings GetStandardTimings()
		{
			return this.standard_timings;
		}
		public MyDetailedTiming GetDetailedTiming1()
		{
			return this.detailed_timing1;
		}
		public MyDetailedTiming GetDetailedTiming2()
		{
			return this.detailed_timing2;
		}
		public MyDetailedTiming GetDetailedTiming3()
		{
			return this.detailed_timing3;
		}
		public MyDetailedTiming GetDetailedTiming4()
		{
			return this.detailed_timing4;
		}
		public MyExtensionBlockCount GetExtensionBlockCount()
		{
			return this.extension_block_count;
		}
		public MyCheckSum GetCheckSum()
		{
			return this.check_sum;
		}
		//end get functions
	}
}
