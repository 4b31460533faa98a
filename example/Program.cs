/*
 * Decodes EDID data from the command line. With no arguments it asks MonitorEDID for the active
 * monitors and decodes the registry EDID of each; otherwise it reads the file named by the first
 * argument. Decode parses the 128-byte base block with EDID_Editor, prints its identification,
 * size and four descriptors, then copies the image into an output buffer that the base editor
 * rewrites. Each extension block tagged 2 is parsed with CEA_Editor, printed and written back into
 * the same buffer, which is saved only when an output path was given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EDIDManager;

namespace EDIDManager.Example
{
	/// <summary>
	/// Example.exe FILE [OUT] decodes an EDID file and, with OUT, writes it rebuilt; with no
	/// argument it decodes the EDID of each active monitor.
	/// </summary>
	class Program
	{
		/// <summary>
		/// Shared by base-block and CEA timings; the CEA loop prefixes it by string concatenation,
		/// which leaves the four placeholders in the same order.
		/// </summary>
		const string TimingFormat = "{0}x{1} @ {2} Hz, pixel clock {3} kHz";

		static int Main(string[] args)
		{
			if(args.Length == 0)
			{
				List<string> monitors = new List<string>();
				List<string> deviceKeys = new List<string>();
				// Both lists are filled in step, so deviceKeys[i] is the key that belongs to
				// monitors[i].
				MonitorEDID.GetActiveMonitors(ref monitors, ref deviceKeys);
				for(int i=0; i<monitors.Count; i++)
				{
					Console.WriteLine("Monitor {0} ({1})", monitors[i], deviceKeys[i]);
					byte[] edid = MonitorEDID.ReadCurrentMonitorEDID(monitors[i], deviceKeys[i]);
					// A null or short result means there is no usable base block, so the monitor
					// is reported and skipped instead of decoded.
					if(edid == null || edid.Length < 128)
						Console.WriteLine("No EDID found in the registry.");
					else
						Decode(edid, null);
				}
				return 0;
			}
			byte[] image;
			// Any read failure is reported with its message and ends the program with exit code 1.
			try
			{
				image = File.ReadAllBytes(args[0]);
			}
			catch(Exception err)
			{
				Console.WriteLine("Cannot read {0}: {1}", args[0], err.Message);
				return 1;
			}
			// Decode needs a full 128-byte base block, so a shorter file stops here with exit code
			// 1.
			if(image.Length < 128)
			{
				Console.WriteLine("{0} is shorter than 128 bytes.", args[0]);
				return 1;
			}
			// The optional second argument is the path for the rebuilt image.
			Decode(image, args.Length > 1 ? args[1] : null);
			return 0;
		}

		/// <summary>
		/// Always rebuilds the image in memory, but writes a file only when outPath is not null;
		/// the monitor loop passes null.
		/// </summary>
		static void Decode(byte[] image, string outPath)
		{
			EDID_Editor edid = new EDID_Editor(image);
			EDID_Editor.Vendor_Product_Identification vendor = edid.GetVendorProductIdentification();
			Console.WriteLine("Header valid: {0}", edid.IsHeaderValid());
			Console.WriteLine("Manufacturer {0}, product {1}, serial {2}", vendor.GetManufacturerName(), vendor.GetProductCode(), vendor.GetSerialNo());
			Console.WriteLine("Week {0}, year {1}", vendor.GetWeek(), vendor.GetYear());
			Console.WriteLine("EDID {0}.{1}", edid.GetVersionAndRevision().GetVersion(), edid.GetVersionAndRevision().GetRevision());
			Console.WriteLine("Screen size {0} x {1} cm", edid.GetBasicDisplayParams().GetHorizontalScreenSize(), edid.GetBasicDisplayParams().GetVerticalScreenSize());
			EDID_Editor.Detailed_Timing[] descriptors = { edid.GetDetailedTiming1(), edid.GetDetailedTiming2(), edid.GetDetailedTiming3(), edid.GetDetailedTiming4() };
			for(int i=0; i<4; i++)
			{
				EDID_Editor.Detailed_Timing d = descriptors[i];
				Console.Write("Descriptor {0}: ", i + 1);
				// IsDisplay false marks a timing. Tags FC, FE and FF hold text padded with a
				// newline and spaces, and that padding is trimmed before printing. Any other tag
				// prints only its number.
				if(!d.IsDisplay())
					Console.WriteLine(TimingFormat, d.GetHorizontalAddressableVideo(), d.GetVerticalAddressableVideo(), d.GetRefreshRate(), d.GetPixelClock());
				else if(d.GetTagNumber() == 0xFC || d.GetTagNumber() == 0xFE || d.GetTagNumber() == 0xFF)
					Console.WriteLine("tag {0:X2} \"{1}\"", d.GetTagNumber(), d.GetASCIIString().TrimEnd('\n', ' '));
				else
					Console.WriteLine("tag {0:X2}", d.GetTagNumber());
			}
			int count = edid.GetExtensionBlockCount().GetNumExtensions();
			Console.WriteLine("Extensions {0}, checksum {1}", count, edid.GetCheckSum().GetCheckSum());

			// Keeps only whole blocks that both exist in the image and are declared by the
			// extension count plus the base block. Example: a 256-byte file declaring 3 extensions
			// gives min(2, 4) = 2 blocks. A 300-byte file declaring 1 also gives 2, dropping the
			// trailing 44 bytes.
			byte[] output = new byte[Math.Min(image.Length / 128, count + 1) * 128];
			// Copying first means blocks that are not rebuilt below keep their original bytes.
			Array.Copy(image, output, output.Length);
			// Overwrites block 0 of output with the rebuilt base block.
			edid.GetEDIDEditor(ref output);
			// Starts at 1 because block 0 is the base block; the bound keeps every block index
			// inside both image and output.
			for(int block=1; block<output.Length / 128; block++)
			{
				// Only blocks whose first byte is tag 2 are parsed as CEA extensions; all others
				// stay as copied.
				if(image[block * 128] != 2)
					continue;
				byte[] extension = new byte[128];
				Array.Copy(image, block * 128, extension, 0, 128);
				CEA_Editor cea = new CEA_Editor(extension);
				Console.WriteLine("CEA extension {0}:", block);
				for(int v=0; v<cea.GetNumVideoDataBlocks(); v++)
				{
					CEA_Editor.Video_Data_Block video = cea.GetVideoDataBlock(v);
					Console.Write("  Video formats (VIC):");
					// Video formats are indexed from 1. Each value is printed plus one, while
					// IsVideoFormatNative takes the value unshifted.
					for(int j=1; j<=video.GetNumVideoFormats(); j++)
					{
						int format = video.GetVideoFormat(j);
						Console.Write(" {0}{1}", format + 1, video.IsVideoFormatNative(format) ? " native" : "");
					}
					Console.WriteLine();
				}
				for(int a=0; a<cea.GetNumAudioDataBlocks(); a++)
				{
					CEA_Editor.Audio_Data_Block audio = cea.GetAudioDataBlock(a);
					// Audio formats, unlike video formats, are indexed from 0.
					for(int j=0; j<audio.GetNumAudioFormats(); j++)
						Console.WriteLine("  Audio {0}, {1} channels", audio.GetFormatNameFromIndex(j), audio.GetChannelsByIndex(j));
				}
				for(int n=0; n<cea.GetNumVendorDataBlocks(); n++)
					Console.WriteLine("  Vendor {0}, physical address {1}", cea.GetVendorDataBlock(n).GetRegistrationNumber(), cea.GetVendorDataBlock(n).GetPhysicalAddress());
				for(int t=0; t<cea.GetNumDetailedDataBlocks(); t++)
				{
					CEA_Editor.Detailed_Timing d = cea.GetDetailedTiming(t);
					Console.WriteLine("  Timing " + TimingFormat, d.GetHorizontalAddressableVideo(), d.GetVerticalAddressableVideo(), d.GetRefreshRate(), d.GetPixelClock());
				}
				// Writes the rebuilt extension over block number block of output, so the saved
				// file carries the re-encoded CEA data.
				cea.GetCEAEditor(ref output, block);
			}
			if(outPath != null)
			{
				File.WriteAllBytes(outPath, output);
				Console.WriteLine("Wrote {0} bytes to {1}", output.Length, outPath);
			}
		}
	}
}
