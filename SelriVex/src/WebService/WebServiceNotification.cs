/*
 * Keeps a notification's text and its extra key/value data, and turns them into bytes and back.
 * The bundle constructor moves the "notification" entry, or else the "message" entry, out of Data
 * into Message. Serialize writes Message, then a count, then each key and value, and Deserialize
 * reads them in that same order, so the two must change together.
 */
using SelriVex.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SelriVex.WebService
{
	[Serializable]
	public class WebServiceNotification
	{
		/// <summary>
		/// Deserialize uses this constructor, so Message and Data stay null until it fills them.
		/// </summary>
		public WebServiceNotification()
		{

		}

		/// <summary>
		/// Initializes notification with a bundle from a notification message.
		/// </summary>
		/// <param name="bundle"></param>
		public WebServiceNotification(IEnumerable<KeyValuePair<string, string>> bundle)
		{
			// get data
			Data = Tools.Extensions.ToDictionary(bundle);
			// get message
			if (Data.ContainsKey("notification"))
			{
				// When both keys are present, only "notification" becomes Message and "message"
				// stays in Data.
				Message = Data["notification"];
				Data.Remove("notification");
			}
			else if (Data.ContainsKey("message"))
			{
				Message = Data["message"];
				Data.Remove("message");
			}
		}

		public string Message { get; set; }
		public Dictionary<string, string> Data { get; set; }

		public byte[] Serialize()
		{
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memoryStream, Encoding.UTF8))
			{
				WriteString(writer, Message);
				// A count of -1 stands for null Data, so Deserialize leaves Data null; a count of
				// 0 gives an empty dictionary.
				writer.Write(Data != null ? Data.Count : -1);
				if (Data != null)
				{
					foreach (var entry in Data)
					{
						WriteString(writer, entry.Key);
						WriteString(writer, entry.Value);
					}
				}
				writer.Flush();
				return memoryStream.ToArray();
			}
		}

		public static WebServiceNotification Deserialize(byte[] serialized)
		{
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(serialized))
			using (System.IO.BinaryReader reader = new System.IO.BinaryReader(memoryStream, Encoding.UTF8))
			{
				WebServiceNotification notification = new WebServiceNotification();
				notification.Message = ReadString(reader);
				int count = reader.ReadInt32();
				if (count >= 0)
				{
					notification.Data = new Dictionary<string, string>();
					for (int i = 0; i < count; i++)
					{
						string key = ReadString(reader);
						string value = ReadString(reader);
						// Assigning by indexer means a repeated key keeps its last value instead
						// of throwing.
						notification.Data[key] = value;
					}
				}
				return notification;
			}
		}

		private static void WriteString(System.IO.BinaryWriter writer, string value)
		{
			// The flag lets null strings survive the round trip, since BinaryWriter.Write(string)
			// rejects null.
			writer.Write(value != null);
			if (value != null)
				writer.Write(value);
		}

		private static string ReadString(System.IO.BinaryReader reader)
		{
			return reader.ReadBoolean() ? reader.ReadString() : null;
		}
	}
}
