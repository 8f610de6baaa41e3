/*
 * Groups a file's metadata in a mutable struct, so assigning or passing it copies every property
 * value.
 */
using System;
using SELMELIO.Utilities.Crypto;
using SELMELIO.HttpProxy.Util;

namespace SELMELIO.HttpProxy.Files
{
	public struct FileMeta
	{
		public EncryptionType EnryptionType { get; set; }
		public string FileTypeStr { get; set; }
		public string Desc { get; set; }
		public int HeaderLength { get; set; }
		public long ActualFileSize { get; set; }
		/// <summary>
		/// Stays DateTime.MinValue when left unset, as in a default-constructed FileMeta.
		/// </summary>
		public DateTime LastModified { get; set; }
	}
}
