/*
 * Holds an access token and server session details marked for SOAP mapping, and answers two
 * questions: whether the token is still usable, and whether the server's dotted version meets a
 * required minimum by comparing the digits of each segment in order.
 */
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SelriVex.WebService
{
	public class EcmAccessToken: SOAPObject
	{
		public EcmAccessToken(EcmContext context) : base(context)
		{
		}

		[WebServiceRequests.SOAP()]
		public string token { get; set; }

		[WebServiceRequests.SOAP()]
		public System.DateTime validTo { get; set; }

		[WebServiceRequests.SOAP()]
		public int lifetime { get; set; }

		[WebServiceRequests.SOAP()]
		public bool maskChanges { get; set; }

		[WebServiceRequests.SOAP()]
		public bool definitionChanges { get; set; }

		[WebServiceRequests.SOAP()]
		public string serverVersion { get; set; }

		[WebServiceRequests.SOAP()]
		public string deviceFormatType { get; set; }

		public bool RequestedWithDataChanges { get; set; }

		/// <summary>
		/// The first differing segment decides and an equal prefix counts as compatible; segments
		/// without digits are skipped. Example: server "2.10b" against (2, 9) gives 2 = 2, then 10
		/// &gt; 9, so true.
		/// </summary>
		public bool isCompatibleWithVersion(params int[] parts)
		{
			string[] Vs = serverVersion.Split('.');
			int len = Math.Min(parts.Length, Vs.Length);
			for (int i = 0; i < len; i++)
			{
				if (int.TryParse(GetNumbers(Vs[i]), out int nr))
				{
					if (nr < parts[i])
						return false;
					if (nr > parts[i])
						return true;
				}
			}
			return true;
		}

		/// <summary>
		/// Stops at the first segment without digits, so "3.x.1" becomes just (3).
		/// </summary>
		public bool isCompatibleWithVersion(string minimalVersion)
		{
			string[] Vs = minimalVersion.Split('.');
			List<int> parts = new List<int>();
			foreach (string V in Vs)
			{
				if (!int.TryParse(GetNumbers(V), out int nr))
					break;
				parts.Add(nr);
			}
			return isCompatibleWithVersion(parts.ToArray());
		}

		private static string GetNumbers(string input)
		{
			// Drops non-digits, so "10b" gives "10"; a digitless input gives an empty string,
			// which int.TryParse rejects.
			return Regex.Replace(input, @"[^0-9]", "");
		}

		[WebServiceRequests.SOAP()]
		public List<EcmCustomerInfo> customers { get; } = new List<EcmCustomerInfo>();

		[WebServiceRequests.SOAP()]
		public long currentCustomer { get; set; } = -1;

		private List<long> dataChanges;

		[WebServiceRequests.SOAP("dataChanges")]
		public List<long> DataChanges
		{
			get
			{
				// Created on first read so the getter never returns null.
				if (dataChanges == null)
					dataChanges = new List<long>();
				return dataChanges;
			}
		}

		public bool IsValid
		{
			get
			{
				// Valid only with a non-empty token and the local time strictly before validTo.
				if (token == null)
					return false;
				if (token.Length == 0)
					return false;
				try
				{
					if (DateTime.Now.CompareTo(validTo) < 0)
						return true;
				}
				catch (Exception)
				{
					return false;
				}
				return false;
			}
		}

		public override string ToString()
		{
			return token + " (valid to: " + validTo.Format(Context) + ")";
		}
	}
}
