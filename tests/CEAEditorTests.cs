/*
 * Tests CEA_Editor against one fixed extension block. One test reads every header flag, data block
 * and timing of it. One edits blocks, rebuilds them into a larger image and parses the result
 * back. One checks that fields sharing a byte, an editor with no data blocks, and vendor fields
 * beyond a block's declared length are each handled on their own. The byte helpers come from
 * EDIDEditorTests.
 */
using System;
using System.Linq;
using EDIDManager;
using Xunit;

namespace EDIDManager.Tests
{
	public class CEAEditorTests
	{
		/// <summary>
		/// Copies the hex bytes to the start of a zeroed 128-byte block, so everything after them
		/// stays 0 until WithChecksum fills the last byte; each call builds a new array, so tests
		/// may alter it freely.
		/// </summary>
		public static byte[] Extension()
		{
			byte[] block = new byte[128];
			EDIDEditorTests.Hex(
				"02 03 23 F1 45 90 04 03 1F 01 26 09 07 07 3D 07 50 83 01 00 00 " +
				"6A 03 0C 00 10 00 B8 44 20 80 00 E2 00 4B " +
				"01 1D 00 72 51 D0 1E 20 6E 28 55 00 C4 8E 21 00 00 1E " +
				"8C 0A D0 8A 20 E0 2D 10 10 3E 96 00 C4 8E 21 00 00 18").CopyTo(block, 0);
			return EDIDEditorTests.WithChecksum(block);
		}

		[Fact]
		public void DecodesExtension()
		{
			CEA_Editor cea = new CEA_Editor(Extension());
			var header = cea.GetExtensionHeader();
			// Header tag and revision come back as decimal strings, while the timing offset and
			// native count are ints.
			Assert.Equal("2", header.GetTag());
			Assert.Equal("3", header.GetRevisionNumber());
			Assert.Equal(35, header.GetDetailedTimingOffset());
			Assert.True(header.HasDataBlock() && header.HasDetailedTiming());
			Assert.Equal(1, header.GetNumNativeDTD());
			Assert.True(header.IsUnderscans() && header.IsBasicAudio() && header.IsYCbCr444() && header.IsYCbCr422());

			Assert.Equal(1, cea.GetNumVideoDataBlocks());
			var video = cea.GetVideoDataBlock(0);
			Assert.Equal(5, video.GetNumVideoFormats());
			// Video formats are indexed from 1, unlike audio formats and blocks, which start at 0;
			// the example program prints each of these values plus one.
			Assert.Equal(new[] { 15, 3, 2, 30, 0 }, Enumerable.Range(1, 5).Select(video.GetVideoFormat).ToArray());
			// IsVideoFormatNative takes a value returned by GetVideoFormat, not its index.
			Assert.True(video.IsVideoFormatNative(15));
			Assert.False(video.IsVideoFormatNative(3));
			Assert.Equal(15, video.GetNative());

			var audio = cea.GetAudioDataBlock(0);
			Assert.Equal(2, audio.GetNumAudioFormats());
			Assert.Equal("LPCM", audio.GetFormatNameFromIndex(0));
			Assert.Equal(2, audio.GetChannelsByIndex(0));
			// Frequency and LPCM bit depth are compared as raw byte values, not as decoded rates
			// or depths.
			Assert.Equal(0x07, audio.GetFrequencyByIndex(0));
			Assert.Equal(0x07, audio.GetLPCMBitDepthByIndex(0));
			Assert.Equal("DTS", audio.GetFormatNameFromIndex(1));
			Assert.Equal(6, audio.GetChannelsByIndex(1));
			Assert.Equal("640", audio.GetMaxBitRateByIndex(1));

			Assert.Equal(1, cea.GetSpeakerDataBlock(0).GetSpeakerData());

			var vendor = cea.GetVendorDataBlock(0);
			Assert.Equal("000C03", vendor.GetRegistrationNumber());
			Assert.Equal("1.0.0.0", vendor.GetPhysicalAddress());
			Assert.Equal(0xB8, vendor.GetClbSupports());
			Assert.Equal("340", vendor.GetMaxTDMSClock());
			Assert.True(vendor.GetHDMIPresent() && vendor.Get3DPresent());
			Assert.False(vendor.GetLatencyPresent() || vendor.GetInterlacedLatencyPresent());
			Assert.Equal(1, cea.GetNumExtendedDataBlocks());

			Assert.Equal(2, cea.GetNumDetailedDataBlocks());
			var timing = cea.GetDetailedTiming(0);
			Assert.Equal("74250", timing.GetPixelClock());
			Assert.Equal("1280", timing.GetHorizontalAddressableVideo());
			Assert.Equal("370", timing.GetHorizontalBlanking());
			Assert.Equal("720", timing.GetVerticalAddressableVideo());
			Assert.Equal("30", timing.GetVerticalBlanking());
			Assert.Equal("110", timing.GetHorizontalFrontPorch());
			Assert.Equal("40", timing.GetHorizontalSyncPulse());
			Assert.Equal("5", timing.GetVerticalFrontPorch());
			Assert.Equal("5", timing.GetVerticalSyncPulse());
			Assert.Equal("708", timing.GetHorizontalAddressableVideoImageSize());
			Assert.Equal("398", timing.GetVerticalAddressableVideoImageSize());
			// 60 fits a pixel clock of 74250 kHz over a frame of (1280 + 370) × (720 + 30) = 1 237
			// 500 pixels.
			Assert.Equal(60, timing.GetRefreshRate());
			Assert.Equal("480", cea.GetDetailedTiming(1).GetVerticalAddressableVideo());
			Assert.Equal(59, cea.GetDetailedTiming(1).GetRefreshRate());
		}

		[Fact]
		public void EditsAndRebuildsExtension()
		{
			CEA_Editor cea = new CEA_Editor(Extension());
			var video = cea.GetVideoDataBlock(0);
			// The first argument counts VICs from 1. Removing VIC 4 drops the stored value 3,
			// adding VIC 95 appends 94, and VIC 1 becomes native. The list checked after the
			// rebuild matches this.
			video.SetVideoFormat(4, false, false);
			video.SetVideoFormat(95, false, true);
			video.SetVideoFormat(1, true, true);
			var audio = cea.GetAudioDataBlock(0);
			// Removing format 0 shifts the other original format down to index 0. The format added
			// next, with code 2, therefore sits at index 1, and that is the one given six
			// channels.
			audio.RemoveFormat(0);
			audio.AddFormat(2);
			audio.SetChannelsByIndex(1, 6);
			// The speaker block is removed and re-added, so its payload is set afresh. Adding and
			// then removing an audio block must leave the count at one.
			cea.RemoveSpeakerDataBlock();
			cea.AddSpeakerDataBlock();
			cea.GetSpeakerDataBlock(0).SetSpeakerData(0x4F);
			cea.AddAudioDataBlock();
			cea.RemoveAudioDataBlock();
			var vendor = cea.GetVendorDataBlock(0);
			vendor.SetRegistrationNumber("C45DD8");
			vendor.SetPhysicalAddress("2.1.0.0");
			vendor.SetMaxTDMSClock("600");
			// One of the two timings is removed and a new one added; the rebuilt block shows the
			// first timing kept and the new one starting at 164240 kHz.
			cea.RemoveDTDataBlock();
			Assert.True(cea.CanAddDetailedTiming());
			cea.AddDetailedTiming();
			cea.GetDetailedTiming(1).SetHorizontalAddressableVideo("1024");
			// A 256-byte image with block index 1 puts the extension at offset 128, and the first
			// 128 bytes must stay zero.
			byte[] image = new byte[256];
			cea.GetCEAEditor(ref image, 1);

			Assert.Equal(new byte[128], image.Take(128).ToArray());
			byte[] block = image.Skip(128).ToArray();
			// The rebuild fills in a checksum, so all 128 bytes sum to a multiple of 256.
			Assert.Equal(0, block.Sum(b => b) % 256);
			CEA_Editor parsed = new CEA_Editor(block);
			// The expected offset is the same 35 as before the edits. Each swap of one VIC or one
			// audio format for another, and each removal and re-add of a block, leaves the data
			// area the same size.
			Assert.Equal(4 + 7 + 6 + 11 + 4 + 3, parsed.GetExtensionHeader().GetDetailedTimingOffset());
			var video2 = parsed.GetVideoDataBlock(0);
			Assert.Equal(new[] { 15, 2, 30, 0, 94 }, Enumerable.Range(1, 5).Select(video2.GetVideoFormat).ToArray());
			Assert.True(video2.IsVideoFormatNative(0));
			var audio2 = parsed.GetAudioDataBlock(0);
			Assert.Equal("DTS", audio2.GetFormatNameFromIndex(0));
			Assert.Equal("AC-3", audio2.GetFormatNameFromIndex(1));
			Assert.Equal(6, audio2.GetChannelsByIndex(1));
			Assert.Equal(1, parsed.GetNumAudioDataBlocks());
			Assert.Equal(0x4F, parsed.GetSpeakerDataBlock(0).GetSpeakerData());
			Assert.Equal("C45DD8", parsed.GetVendorDataBlock(0).GetRegistrationNumber());
			Assert.Equal("2.1.0.0", parsed.GetVendorDataBlock(0).GetPhysicalAddress());
			Assert.Equal("600", parsed.GetVendorDataBlock(0).GetMaxTDMSClock());
			Assert.Equal(2, parsed.GetNumDetailedDataBlocks());
			Assert.Equal("1280", parsed.GetDetailedTiming(0).GetHorizontalAddressableVideo());
			Assert.Equal("164240", parsed.GetDetailedTiming(1).GetPixelClock());
			Assert.Equal("1024", parsed.GetDetailedTiming(1).GetHorizontalAddressableVideo());

			// An image too short for block 1 is expected to be left untouched, and the call must
			// not throw.
			byte[] shortImage = new byte[128];
			cea.GetCEAEditor(ref shortImage, 1);
			Assert.Equal(new byte[128], shortImage);
		}

		[Fact]
		public void FlagsFollowTheirOwnBits()
		{
			CEA_Editor cea = new CEA_Editor(Extension());
			var timing = cea.GetDetailedTiming(0);
			// Interlace and stereo settings are written in turn to the timing's flags; stereo mode
			// 3 must read back after both writes.
			timing.SetInterlaced(false);
			timing.SetStereoViewingSupport(3);
			Assert.Equal(3, timing.GetStereoViewingSupport());
			// 300 needs more than eight bits. Writing 110 afterwards checks that the high bits
			// left by 300 are cleared and that the sync pulse keeps 40.
			timing.SetHorizontalFrontPorch("300");
			timing.SetHorizontalFrontPorch("110");
			// Image sizes share a byte of high bits, so setting the horizontal size to 600 must
			// leave the vertical size at 398.
			timing.SetHorizontalAddressableVideoImageSize("600");
			Assert.Equal("398", timing.GetVerticalAddressableVideoImageSize());
			timing.SetVerticalAddressableVideoImageSize("200");
			Assert.Equal(new[] { "110", "40", "600", "200" }, new[] { timing.GetHorizontalFrontPorch(), timing.GetHorizontalSyncPulse(), timing.GetHorizontalAddressableVideoImageSize(), timing.GetVerticalAddressableVideoImageSize() });

			// An editor built with no bytes and given only one detailed timing.
			CEA_Editor timingsOnly = new CEA_Editor();
			timingsOnly.AddDetailedTiming();
			byte[] image = new byte[128];
			timingsOnly.GetCEAEditor(ref image, 0);
			// The header is read after GetCEAEditor, so 4 is the offset the rebuild leaves:
			// timings start right after the four header bytes when there are no data blocks.
			Assert.Equal(4, timingsOnly.GetExtensionHeader().GetDetailedTimingOffset());
			Assert.False(timingsOnly.GetExtensionHeader().HasDataBlock());

			byte[] block = Extension();
			// Only 0x40 is expected to report multi-3D, so the neighbouring bits in 0x80 and 0x18
			// must not leak into that flag.
			foreach (var flags in new[] { new { Byte = 0x80, Multi = false }, new { Byte = 0x40, Multi = true }, new { Byte = 0x18, Multi = false } })
			{
				block[30] = (byte)flags.Byte;
				Assert.Equal(flags.Multi, new CEA_Editor(block).GetVendorDataBlock(0).GetMulti3DPresent());
			}
			// The latency and HDMI flags checked below are expected set from this byte only when
			// the declared length reaches it.
			block[29] = 0xE0;
			foreach (int length in new[] { 5, 6, 7, 8 })
			{
				// 0x60 | length puts 3 in the top three bits and the length in the low five, so
				// the payload covers bytes 22 to 21 + length; byte 29 is inside it only for length
				// 8.
				block[21] = (byte)(0x60 | length);
				var vendor = new CEA_Editor(block).GetVendorDataBlock(0);
				vendor.SetPhysicalAddress("2.1.0.0");
				vendor.SetClbSupports(0x80);
				vendor.SetMaxTDMSClock("300");
				Assert.Equal("2.1.0.0", vendor.GetPhysicalAddress());
				// A field beyond the declared length reads as 0 or empty even after its setter
				// ran. For example, with length 5 the CLB value stays 0, and only from length 7
				// does the clock read "300".
				Assert.Equal(length < 6 ? 0 : 0x80, vendor.GetClbSupports());
				Assert.Equal(length < 7 ? "" : "300", vendor.GetMaxTDMSClock());
				Assert.Equal(new[] { length > 7, length > 7, length > 7 }, new[] { vendor.GetLatencyPresent(), vendor.GetInterlacedLatencyPresent(), vendor.GetHDMIPresent() });
			}
		}
	}
}
