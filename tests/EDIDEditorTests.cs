/*
 * Tests EDID_Editor and holds byte helpers shared with the CEA tests. A fixed base block is
 * decoded field by field, its descriptors are read, and its fields are edited and rebuilt. Setters
 * are exercised with values that spill into high bits or share a byte with another field, so each
 * pair must keep the other's value. One test checks that a zero week round-trips byte for byte.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using EDIDManager;
using Xunit;

namespace EDIDManager.Tests
{
	public class EDIDEditorTests
	{
		/// <summary>
		/// Splits on spaces and line breaks and parses each token as base 16; a token that is not
		/// hex or exceeds FF makes Convert.ToByte throw, which fails the calling test.
		/// </summary>
		public static byte[] Hex(string s)
		{
			return s.Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16)).ToArray();
		}

		/// <summary>
		/// Writes into the array it is given and returns that same array, which needs at least 128
		/// bytes. Example: if bytes 0 to 126 sum to 4660, then 4660 % 256 = 52 and byte 127 becomes
		/// 204, making 4864 = 19 × 256. A sum already divisible by 256 gives 256, which the byte
		/// cast turns into 0.
		/// </summary>
		public static byte[] WithChecksum(byte[] block)
		{
			block[127] = (byte)(256 - block.Take(127).Sum(b => b) % 256);
			return block;
		}

		/// <summary>
		/// The hex supplies exactly 128 bytes, and WithChecksum overwrites the last one.
		/// </summary>
		public static byte[] BaseBlock()
		{
			return WithChecksum(Hex(
				"00 FF FF FF FF FF FF 00 10 AC A6 41 01 02 03 04 20 1C 01 04 A5 35 1E 78 EA " +
				"EE 95 A3 54 4C 99 26 0F 50 54 A5 4B 00 81 80 A9 40 D1 C0 01 01 01 01 01 01 01 01 01 01 " +
				"02 3A 80 18 71 38 2D 40 58 2C 45 00 0F 28 21 00 00 1E " +
				"00 00 00 FF 00 41 42 43 31 32 33 0A 20 20 20 20 20 20 " +
				"00 00 00 FD 00 38 4C 1E 53 11 00 0A 20 20 20 20 20 20 " +
				"00 00 00 FC 00 44 45 4C 4C 20 55 32 34 31 34 48 0A 20 01 00"));
		}

		[Fact]
		public void DecodesBaseBlock()
		{
			byte[] bytes = BaseBlock();
			EDID_Editor edid = new EDID_Editor(bytes);
			Assert.True(edid.IsHeaderValid());
			var vendor = edid.GetVendorProductIdentification();
			Assert.Equal("DEL", vendor.GetManufacturerName());
			Assert.Equal("41A6", vendor.GetProductCode());
			Assert.Equal("67305985", vendor.GetSerialNo());
			Assert.Equal("32", vendor.GetWeek());
			Assert.Equal("2018", vendor.GetYear());
			Assert.Equal("1.4", edid.GetVersionAndRevision().GetVersion() + "." + edid.GetVersionAndRevision().GetRevision());
			var basic = edid.GetBasicDisplayParams();
			Assert.False(basic.IsAnalog());
			Assert.Equal(2, basic.GetColorBitsDepth());
			Assert.Equal(5, basic.GetDigitalVideoInterfaceStandardSupported());
			Assert.Equal("53", basic.GetHorizontalScreenSize());
			Assert.Equal("30", basic.GetVerticalScreenSize());
			// Gamma comes back as a string with four decimals.
			Assert.Equal("2.2000", basic.GetGamma());
			Assert.True(basic.IsStandByMode() && basic.IsSuspendMode() && basic.IsVeryLowPower() && basic.IsNativePixel());
			Assert.False(basic.IsRGBDefault() || basic.IsContinuousFrequency());
			Assert.Equal(1, basic.GetAnalogDisplayColorType());
			var color = edid.GetColorCaracteristics();
			Assert.Equal("0.6396", color.GetRedX());
			Assert.Equal("0.3135", color.GetWhiteX());
			Assert.Equal("0.3291", color.GetWhiteY());
			var established = edid.GetEstablishedTimings();
			Assert.True(established.Is720x400_70HzIBM() && established.Is640x480_60HzIBM() && established.Is800x600_60Hz());
			Assert.False(established.Is720x400_88HzIBM() || established.Is1024x768_87HzIBM() || established.Is1152x870_75HzApple());
			Assert.True(established.Is1024x768_60HzVESA() && established.Is1280x1024_75Hz());
			var standard = edid.GetStandardTimings();
			Assert.Equal("1920", standard.GetPixels(3));
			Assert.Equal(3, standard.GetAspectRatio(3));
			Assert.Equal("60", standard.GetRefreshRate(3));
			Assert.Equal(1, edid.GetExtensionBlockCount().GetNumExtensions());
			// The checksum getter returns two hex digits, so it is compared with the last byte
			// formatted as X2.
			Assert.Equal(bytes[127].ToString("X2"), edid.GetCheckSum().GetCheckSum());
		}

		[Fact]
		public void DecodesDescriptors()
		{
			EDID_Editor edid = new EDID_Editor(BaseBlock());
			var timing = edid.GetDetailedTiming1();
			Assert.False(timing.IsDisplay());
			Assert.Equal("148500", timing.GetPixelClock());
			Assert.Equal("1920", timing.GetHorizontalAddressableVideo());
			Assert.Equal("280", timing.GetHorizontalBlanking());
			Assert.Equal("1080", timing.GetVerticalAddressableVideo());
			Assert.Equal("45", timing.GetVerticalBlanking());
			Assert.Equal("88", timing.GetHorizontalFrontPorch());
			Assert.Equal("44", timing.GetHorizontalSyncPulse());
			Assert.Equal("4", timing.GetVerticalFrontPorch());
			Assert.Equal("5", timing.GetVerticalSyncPulse());
			Assert.Equal("527", timing.GetHorizontalAddressableVideoImageSize());
			Assert.Equal("296", timing.GetVerticalAddressableVideoImageSize());
			// 60 fits a pixel clock of 148500 kHz over a frame of (1920 + 280) × (1080 + 45) = 2
			// 475 000 pixels.
			Assert.Equal(60, timing.GetRefreshRate());
			Assert.False(timing.IsInterlaced());
			var serial = edid.GetDetailedTiming2();
			Assert.True(serial.IsDisplay());
			Assert.Equal(0xFF, serial.GetTagNumber());
			// Descriptor text comes back with its padding to 13 characters: six characters, a
			// newline and six spaces. This is why the example program trims it.
			Assert.Equal("ABC123\n      ", serial.GetASCIIString());
			var limits = edid.GetDetailedTiming3();
			Assert.Equal(0xFD, limits.GetTagNumber());
			Assert.Equal("56", limits.GetMinVerticalRate());
			Assert.Equal("76", limits.GetMaxVerticalRate());
			Assert.Equal("30", limits.GetMinHorizontalRate());
			Assert.Equal("83", limits.GetMaxHorizontalRate());
			Assert.Equal("170", limits.GetMaxPixelClock());
			Assert.Equal(0xFC, edid.GetDetailedTiming4().GetTagNumber());
			Assert.Equal("DELL U2414H\n ", edid.GetDetailedTiming4().GetASCIIString());
		}

		[Fact]
		public void EditsAndRebuildsBaseBlock()
		{
			EDID_Editor edid = new EDID_Editor(BaseBlock());
			var vendor = edid.GetVendorProductIdentification();
			// Setters take strings, including the hex product code and the decimal serial number.
			vendor.SetManufacturerName("GSM");
			vendor.SetProductCode("5B7F");
			vendor.SetSerialNo("42");
			vendor.SetWeek("10");
			vendor.SetYear("2021");
			edid.GetVersionAndRevision().SetRevision("3");
			edid.GetBasicDisplayParams().SetHorizontalScreenSize("60");
			edid.GetBasicDisplayParams().SetGamma("2.4");
			// Marks standard timing 3 unused; the parsed result is checked with
			// IsStandardTimingUsed.
			edid.GetStandardTimings().SetStandardTimingUnused(3);
			var timing = edid.GetDetailedTiming1();
			timing.SetPixelClock("74250");
			timing.SetHorizontalAddressableVideo("1280");
			timing.SetHorizontalBlanking("370");
			timing.SetVerticalAddressableVideo("720");
			timing.SetVerticalBlanking("30");
			var name = edid.GetDetailedTiming4();
			name.SetDisplay();
			name.SetTagNumber(0xFC);
			name.SetASCIIString("LG TV");
			edid.GetExtensionBlockCount().SetNumExtensions(0);
			byte[] output = new byte[128];
			// Writes the edited base block into the first 128 bytes of the caller's array.
			edid.GetEDIDEditor(ref output);

			EDID_Editor parsed = new EDID_Editor(output);
			Assert.Equal("GSM", parsed.GetVendorProductIdentification().GetManufacturerName());
			Assert.Equal("5B7F", parsed.GetVendorProductIdentification().GetProductCode());
			Assert.Equal("42", parsed.GetVendorProductIdentification().GetSerialNo());
			Assert.Equal("10", parsed.GetVendorProductIdentification().GetWeek());
			Assert.Equal("2021", parsed.GetVendorProductIdentification().GetYear());
			Assert.Equal("3", parsed.GetVersionAndRevision().GetRevision());
			Assert.Equal("60", parsed.GetBasicDisplayParams().GetHorizontalScreenSize());
			// 2.4 reads back as 2.4000, because the getter formats four decimals.
			Assert.Equal("2.4000", parsed.GetBasicDisplayParams().GetGamma());
			Assert.False(parsed.GetStandardTimings().IsStandardTimingUsed(3));
			Assert.Equal("1280", parsed.GetDetailedTiming1().GetHorizontalAddressableVideo());
			Assert.Equal("720", parsed.GetDetailedTiming1().GetVerticalAddressableVideo());
			// 60 follows from the edited values: 74250 kHz over (1280 + 370) × (720 + 30) pixels.
			Assert.Equal(60, parsed.GetDetailedTiming1().GetRefreshRate());
			// Five characters are padded to 13 with a newline and seven spaces.
			Assert.Equal("LG TV\n       ", parsed.GetDetailedTiming4().GetASCIIString());
			Assert.Equal(0, parsed.GetExtensionBlockCount().GetNumExtensions());
			// All 128 rebuilt bytes sum to a multiple of 256, so the checksum is recomputed after
			// the edits.
			Assert.Equal(0, output.Sum(b => b) % 256);

			// Byte 0 is corrupted without updating the checksum. MakeHeaderValid restores the
			// header, and rebuilding into output, which still holds the edited block, must return
			// the original bytes exactly. This shows every byte of a reused buffer is overwritten.
			byte[] broken = BaseBlock();
			broken[0] = 0x12;
			EDID_Editor fixedHeader = new EDID_Editor(broken);
			Assert.False(fixedHeader.IsHeaderValid());
			fixedHeader.MakeHeaderValid();
			fixedHeader.GetEDIDEditor(ref output);
			Assert.True(new EDID_Editor(output).IsHeaderValid());
			Assert.Equal(BaseBlock(), output);
		}

		[Fact]
		public void SettersAndGettersAgreeOnSharedBits()
		{
			EDID_Editor edid = new EDID_Editor(BaseBlock());
			var timing = edid.GetDetailedTiming1();
			// 300 exceeds eight bits, so part of it is stored with the sync pulse; setting the
			// sync pulse afterwards must not clear it.
			timing.SetHorizontalFrontPorch("300");
			timing.SetHorizontalSyncPulse("44");
			Assert.Equal("300", timing.GetHorizontalFrontPorch());
			Assert.Equal("44", timing.GetHorizontalSyncPulse());
			timing.SetInterlaced(false);
			// Interlace and stereo are written one after the other to the timing's flags; stereo
			// mode 3 must read back after both.
			timing.SetStereoViewingSupport(3);
			Assert.Equal(3, timing.GetStereoViewingSupport());

			// 0.75 is not exact once stored. By the EDID formula 100 / 0.75 − 99 = 34.33, which is
			// kept as 34, and 100 / (34 + 99) reads back as 0.7519.
			edid.GetBasicDisplayParams().SetAspectRatioPortrait("0.75");
			Assert.Equal("0.7519", edid.GetBasicDisplayParams().GetAspectRatioPortrait());

			var cvt = edid.GetDetailedTiming2();
			// A CVT code's line count and aspect ratio share a byte, so the pair is set in both
			// orders and each value must survive the other's setter.
			cvt.SetCVTAspectRatio(2, 1);
			cvt.SetAddressableLines(2, "1080");
			Assert.Equal(1, cvt.GetCVTAspectRatio(2));
			Assert.Equal("1080", cvt.GetAddressableLines(2));
			cvt.SetAddressableLines(2, "2160");
			cvt.SetCVTAspectRatio(2, 3);
			Assert.Equal(3, cvt.GetCVTAspectRatio(2));
			Assert.Equal("2160", cvt.GetAddressableLines(2));

			var limits = edid.GetDetailedTiming3();
			limits.SetPreferredAspectRatio(1);
			Assert.Equal(1, limits.GetPreferredAspectRatio());
			// Rates above 255 need the range-limit offset flags. The second call uses smaller
			// rates, which must read back as written, so offsets from the first call cannot
			// linger.
			limits.SetVerticalRates("48", "360", "30", "300");
			Assert.Equal("360", limits.GetMaxVerticalRate());
			limits.SetVerticalRates("48", "144", "30", "160");
			Assert.Equal("144", limits.GetMaxVerticalRate());
			Assert.Equal("160", limits.GetMaxHorizontalRate());

			var whitePoints = edid.GetDetailedTiming4();
			// The white points are multiples of 1/1024, for example 0.328125 = 336/1024, so they
			// read back exactly in six-decimal form.
			whitePoints.SetCPD("1", "0.5", "0.25", "2.2", "2", "0.3125", "0.328125", "1.8");
			Assert.Equal("0.500000", whitePoints.GetWhiteX1());
			Assert.Equal("0.250000", whitePoints.GetWhiteY1());
			Assert.Equal("0.312500", whitePoints.GetWhiteX2());
			Assert.Equal("0.328125", whitePoints.GetWhiteY2());

			var color = edid.GetColorCaracteristics();
			// A red x of 1.5 lies outside the 0 to 1 range of a chromaticity coordinate. The call
			// runs on a task with a five-second wait so that a setter that loops fails the test
			// instead of hanging it. The remaining coordinates must still be stored.
			Assert.True(Task.Run(() => color.SetColors("1.5", "0.25", "0.25", "0.25", "0.25", "0.25", "0.3125", "0.328125")).Wait(5000));
			Assert.Equal("0.2500", color.GetRedY());
			Assert.Equal("0.3125", color.GetWhiteX());

			// Addressable and blanking values share bytes of high bits. Widening to 2560 must
			// leave the blanking at 280, and a vertical blanking of 300 set before a vertical size
			// of 1440 must still read 300.
			timing.SetHorizontalAddressableVideo("2560");
			Assert.Equal("280", timing.GetHorizontalBlanking());
			timing.SetHorizontalBlanking("160");
			timing.SetVerticalBlanking("300");
			timing.SetVerticalAddressableVideo("1440");
			Assert.Equal("300", timing.GetVerticalBlanking());
			timing.SetVerticalBlanking("41");
			// Each value needs its high bits: 300 needs more than eight, while 36 and 20 each need
			// more than four. These three check that the high bits are kept apart.
			timing.SetHorizontalSyncPulse("300");
			timing.SetVerticalSyncPulse("20");
			timing.SetVerticalFrontPorch("36");
			timing.SetHorizontalFrontPorch("48");
			Assert.Equal(new[] { "300", "36", "20" }, new[] { timing.GetHorizontalSyncPulse(), timing.GetVerticalFrontPorch(), timing.GetVerticalSyncPulse() });
			// Setting smaller values must clear those high bits, and changing the horizontal image
			// size must keep the vertical size at 296.
			timing.SetHorizontalSyncPulse("32");
			timing.SetVerticalFrontPorch("3");
			timing.SetVerticalSyncPulse("5");
			timing.SetHorizontalAddressableVideoImageSize("600");
			Assert.Equal("296", timing.GetVerticalAddressableVideoImageSize());
			timing.SetVerticalAddressableVideoImageSize("200");
			// Every timing field must hold its last written value after all the shared-byte
			// writes.
			Assert.Equal(new[] { "2560", "160", "1440", "41", "48", "32", "3", "5", "600", "200" }, new[] { timing.GetHorizontalAddressableVideo(), timing.GetHorizontalBlanking(), timing.GetVerticalAddressableVideo(), timing.GetVerticalBlanking(), timing.GetHorizontalFrontPorch(), timing.GetHorizontalSyncPulse(), timing.GetVerticalFrontPorch(), timing.GetVerticalSyncPulse(), timing.GetHorizontalAddressableVideoImageSize(), timing.GetVerticalAddressableVideoImageSize() });
		}

		[Fact]
		public void ZeroWeekReadsAndRebuildsUnchanged()
		{
			byte[] bytes = BaseBlock();
			// Writes a week of 0 and redoes the checksum. The rebuilt bytes must equal the input,
			// so a zero week is neither rejected nor rewritten.
			bytes[16] = 0;
			WithChecksum(bytes);
			EDID_Editor edid = new EDID_Editor(bytes);
			Assert.Equal("0", edid.GetVendorProductIdentification().GetWeek());
			byte[] output = new byte[128];
			edid.GetEDIDEditor(ref output);
			Assert.Equal(bytes, output);
		}
	}
}
