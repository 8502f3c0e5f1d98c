/*
 * Models CD-TEXT as a raw byte buffer, a language, a code page and a dictionary of per-index text
 * entries, each holding its strings in two encodings. Loading from native reads every entry twice,
 * once with the native code page set to System and once with ISO_8859_1, and stores both results.
 * The item getters then pick one of the two, using the code page pushed down from the CDText
 * object. Saving writes the code page and language, then the raw buffer if its size fits a UInt16,
 * then each non-null string under the item's key.
 */
namespace SolteLin.Burner
{
	using System;
	using System.Collections.Generic;

	using System.Runtime;
	using System.Runtime.InteropServices;

	/// <summary>
	/// One entry's text fields, each stored as a pair: the string read under the system code page
	/// and the one read under Latin-1.
	/// </summary>
	public class CDTextItem
	{
		private string _titleSystem;
		private string _titleLatin1;
		private string _performerSystem;
		private string _performerLatin1;
		private string _songwriterSystem;
		private string _songwriterLatin1;
		private string _composerSystem;
		private string _composerLatin1;
		private string _arrangerSystem;
		private string _arrangerLatin1;
		private string _messageSystem;
		private string _messageLatin1;
		private string _diskIdSystem;
		private string _diskIdLatin1;
		private string _genreTextSystem;
		private string _genreTextLatin1;
		private string _UpcIsrcSystem;
		private string _UpcIsrcLatin1;

		/// <summary>
		/// Set by CDText.CodePage and read by getValue to choose which of the two stored strings a
		/// getter returns.
		/// </summary>
		internal CDTextCodePage CodePage { get; set; }

		/// <summary>
		/// Latin-1 wins only when the code page is ISO_8859_1 and a Latin-1 string exists.
		/// Otherwise the system string is returned, and it may itself be null.
		/// </summary>
		private string getValue(string valueSystem, string valueLatin1)
		{
			if (this.CodePage == CDTextCodePage.ISO_8859_1 && valueLatin1 != null) {
				return valueLatin1;
			}
			else {
				return valueSystem;
			}
		}

		public string Title
		{
			get {
				return this.getValue(this._titleSystem, this._titleLatin1);
			}
			// The public setter stores the value as the system string and drops the Latin-1 one.
			// So after Title = "x", the getter returns "x" under any code page.
			set {
				this.setTitle(value, null);
			}
		}

		internal void setTitle(string valueSystem, string valueLatin1)
		{
			this._titleSystem = valueSystem;
			this._titleLatin1 = valueLatin1;
		}

		public string Performer
		{
			get {
				return this.getValue(this._performerSystem, this._performerLatin1);
			}
			set {
				this.setPerformer(value, null);
			}
		}

		internal void setPerformer(string valueSystem, string valueLatin1)
		{
			this._performerSystem = valueSystem;
			this._performerLatin1 = valueLatin1;
		}

		public string Songwriter
		{
			get {
				return this.getValue(this._songwriterSystem, this._songwriterLatin1);
			}
			set {
				this.setSongwriter(value, null);
			}
		}

		internal void setSongwriter(string valueSystem, string valueLatin1)
		{
			this._songwriterSystem = valueSystem;
			this._songwriterLatin1 = valueLatin1;
		}

		public string Composer
		{
			get {
				return this.getValue(this._composerSystem, this._composerLatin1);
			}
			set {
				this.setComposer(value, null);
			}
		}

		internal void setComposer(string valueSystem, string valueLatin1)
		{
			this._composerSystem = valueSystem;
			this._composerLatin1 = valueLatin1;
		}

		public string Arranger
		{
			get {
				return this.getValue(this._arrangerSystem, this._arrangerLatin1);
			}
			set {
				this.setArranger(value, null);
			}
		}

		internal void setArranger(string valueSystem, string valueLatin1)
		{
			this._arrangerSystem = valueSystem;
			this._arrangerLatin1 = valueLatin1;
		}

		public string Message
		{
			get {
				return this.getValue(this._messageSystem, this._messageLatin1);
			}
			set {
				this.setMessage(value, null);
			}
		}

		internal void setMessage(string valueSystem, string valueLatin1)
		{
			this._messageSystem = valueSystem;
			this._messageLatin1 = valueLatin1;
		}

		public string DiskId
		{
			get {
				return this.getValue(this._diskIdSystem, this._diskIdLatin1);
			}
			set {
				this.setDiskId(value, null);
			}
		}

		internal void setDiskId(string valueSystem, string valueLatin1)
		{
			this._diskIdSystem = valueSystem;
			this._diskIdLatin1 = valueLatin1;
		}

		/// <summary>
		/// Stored as an enum with no encoding pair. It travels as a decimal string in both
		/// directions.
		/// </summary>
		public CDTextGenreCode Genre { get; set; }

		public string GenreText
		{
			get {
				return this.getValue(this._genreTextSystem, this._genreTextLatin1);
			}
			set {
				this.setGenreText(value, null);
			}
		}

		internal void setGenreText(string valueSystem, string valueLatin1)
		{
			this._genreTextSystem = valueSystem;
			this._genreTextLatin1 = valueLatin1;
		}

		public string UpcIsrc
		{
			get {
				return this.getValue(this._UpcIsrcSystem, this._UpcIsrcLatin1);
			}
			set {
				this.setUpcIsrc(value, null);
			}
		}

		internal void setUpcIsrc(string valueSystem, string valueLatin1)
		{
			this._UpcIsrcSystem = valueSystem;
			this._UpcIsrcLatin1 = valueLatin1;
		}
	}

	public class CDText
	{
		private Byte[] _buffer;
		private CDTextCodePage _codePage;
		private CDTextLanguage _language;
		/// <summary>
		/// Keys are entry indexes. When loaded from native they run from 0 to count-1.
		/// </summary>
		private Dictionary<int, CDTextItem> _items;

		public IDictionary<int, CDTextItem> Items
		{
			get {
				return this._items;
			}
		}

		public CDTextLanguage Language
		{
			get  {
				return this._language;
			}
			set  {
				this._language = value;
			}
		}

		public CDTextCodePage CodePage
		{
			get  {
				return this._codePage;
			}
			set  {
				this._codePage = value;
				// Pushes the code page to each item present now. Items added to Items later keep
				// their own CodePage until this setter runs again.
				foreach (KeyValuePair<int, CDTextItem> pair in this._items) {
					CDTextItem item = pair.Value;
					item.CodePage = value;
				}
			}
		}

		public Byte[] RawData
		{
			get  {
				return this._buffer;
			}
			set  {
				this._buffer = value;
			}
		}

		public CDText()
		{
			this._codePage = CDTextCodePage.System;
			this._language = CDTextLanguage.Unknown;
			this._items = new Dictionary<int, CDTextItem>();
		}

		internal static CDText CopyFromNative(IntPtr nativeCDText)
		{
			if (IntPtr.Zero == nativeCDText) {
				return null;
			}

			CDText cdText = new CDText();
			cdText.Language = NativeAPI.CDText_language(nativeCDText);
			// Held in a local and applied only after the items exist, because the setter reaches
			// only items already in the dictionary.
			CDTextCodePage codePage = NativeAPI.CDText_codePage(nativeCDText);
	
			cdText.CopyBufferFromNative(nativeCDText);
			cdText.CopyCDTextItemTypesFromNative(nativeCDText);
	
			cdText.CodePage = codePage;

			return cdText;
		}

		private void CopyBufferFromNative(IntPtr nativeCDText)
		{
			if (IntPtr.Zero == nativeCDText) {
				return;
			}

			// Reset to an empty array first, so a failed read or a zero native buffer yields an
			// empty array, not null or the previous contents.
			this._buffer = new byte[0];

			NativeAPI.BufferDataContainerC buffer = new NativeAPI.BufferDataContainerC();

			if (!NativeAPI.CDText_getRawData(nativeCDText, buffer)) {
				return;
			}

			if (IntPtr.Zero == buffer.buffer) {
				return;
			}

			this._buffer = new byte[(int)buffer.bufferSizeInBytes];
			// Copies exactly bufferSizeInBytes bytes from the native address into the new managed
			// array.
			Marshal.Copy(buffer.buffer, this._buffer, 0, (int)buffer.bufferSizeInBytes);
		}

		private void CopyCDTextItemTypesFromNative(IntPtr nativeCDText)
		{
			this._items.Clear();

			if (IntPtr.Zero == nativeCDText) {
				return;
			}

			int count = NativeAPI.CDText_count(nativeCDText);
			// Switching the native code page between the two batches of reads is what produces the
			// System and Latin-1 variants. When count is above zero, the native object is left on
			// ISO_8859_1 after the loop.
			for (int index = 0; index < count; ++index) {
				CDTextItem textItem = new CDTextItem();

				// Query CD-TEXT values in the system code page
				NativeAPI.CDText_setCodePage(nativeCDText, CDTextCodePage.System);

				// Genre comes back as text. A null, empty or unparsable string leaves the code at
				// 0, because TryParse sets its output to 0 on failure.
				string genreString = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Genre, index);
				int value = 0;
				if (!String.IsNullOrEmpty(genreString)) {
					Int32.TryParse(genreString, out value);
				}

				textItem.Genre = (CDTextGenreCode)value;

				string arrangerSystem = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Arranger, index);
				string composerSystem = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Composer, index);
				string diskIdSystem = NativeAPI.CDText_itemString(nativeCDText, CDTextType.DiskId, index);
				string genreTextSystem = NativeAPI.CDText_itemString(nativeCDText, CDTextType.GenreText, index);
				string messageSystem = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Message, index);
				string performerSystem = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Performer, index);
				string songwriterSystem = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Songwriter, index);
				string titleSystem = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Title, index);
				string upcIsrcSystem = NativeAPI.CDText_itemString(nativeCDText, CDTextType.UpcIsrc, index);

				// Query CD-TEXT values in the Latin-1 code page
				NativeAPI.CDText_setCodePage(nativeCDText, CDTextCodePage.ISO_8859_1);

				string arrangerLatin1 = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Arranger, index);
				string composerLatin1 = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Composer, index);
				string diskIdLatin1 = NativeAPI.CDText_itemString(nativeCDText, CDTextType.DiskId, index);
				string genreTextLatin1 = NativeAPI.CDText_itemString(nativeCDText, CDTextType.GenreText, index);
				string messageLatin1 = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Message, index);
				string performerLatin1 = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Performer, index);
				string songwriterLatin1 = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Songwriter, index);
				string titleLatin1 = NativeAPI.CDText_itemString(nativeCDText, CDTextType.Title, index);
				string upcIsrcLatin1 = NativeAPI.CDText_itemString(nativeCDText, CDTextType.UpcIsrc, index);

				textItem.setArranger(arrangerSystem, arrangerLatin1);
				textItem.setComposer(composerSystem, composerLatin1);
				textItem.setDiskId(diskIdSystem, diskIdLatin1);
				textItem.setGenreText(genreTextSystem, genreTextLatin1);				
				textItem.setMessage(messageSystem, messageLatin1);
				textItem.setPerformer(performerSystem, performerLatin1);
				textItem.setSongwriter(songwriterSystem, songwriterLatin1);
				textItem.setTitle(titleSystem, titleLatin1);
				textItem.setUpcIsrc(upcIsrcSystem, upcIsrcLatin1);

				// Each index becomes the dictionary key, and the Clear above ensures no entries
				// from an earlier load remain.
				this._items[index] = textItem;
			}
		}

		internal bool CopyToNative(IntPtr nativeCDText)
		{
			if (IntPtr.Zero == nativeCDText) {
				return false;
			}

			// Code page and language are set on the native object before the raw buffer and item
			// strings are written.
			NativeAPI.CDText_setCodePage(nativeCDText, this._codePage);
			NativeAPI.CDText_setLanguage(nativeCDText, this._language);

			this.CopyBufferToNative(nativeCDText);
			this.CopyCDTextItemTypesToNative(nativeCDText);

			return true;
		}

		private void CopyBufferToNative(IntPtr nativeCDText)
		{
			if (IntPtr.Zero == nativeCDText) {
				return;
			}

			// Skips a null buffer and any buffer over 65535 bytes, since the size is passed as a
			// UInt16. For example, 65536 bytes would wrap to 0, so such a buffer is not sent at
			// all.
			if (this._buffer == null || this._buffer.Length > UInt16.MaxValue) {
				return;
			}

			UInt16 bufferSizeInBytes = (UInt16)this._buffer.Length;
			GCHandle gcHandle = new GCHandle();

			// An empty buffer skips the native call. Otherwise the array is pinned so the GC
			// cannot move it while native code reads it through the raw address, and the handle is
			// freed right after.
			if (0 < bufferSizeInBytes) {
				gcHandle = GCHandle.Alloc(this._buffer, GCHandleType.Pinned);
				IntPtr nativeBuffer = Marshal.UnsafeAddrOfPinnedArrayElement(this._buffer, 0);

				NativeAPI.CDText_setRawData(nativeCDText, nativeBuffer, bufferSizeInBytes);
			}

			if (gcHandle.IsAllocated) {
				gcHandle.Free();
			}
		}

		private void CopyCDTextItemTypesToNative(IntPtr nativeCDText)
		{
			if (IntPtr.Zero == nativeCDText) {
				return;
			}

			foreach (var pair in this._items) {
				int key = pair.Key;
				CDTextItem item = pair.Value;

				// Null fields are skipped, so no call is made for that type and key. Each getter
				// resolves through the item's own CodePage.
				if (item.Arranger != null) {
					NativeAPI.CDText_setItem(nativeCDText, CDTextType.Arranger, key, item.Arranger);
				}

				if (item.Composer != null) {
					NativeAPI.CDText_setItem(nativeCDText, CDTextType.Composer, key, item.Composer);
				}

				if (item.DiskId != null) {
					NativeAPI.CDText_setItem(nativeCDText, CDTextType.DiskId, key, item.DiskId);
				}

				// Genre is always written, as its numeric value in decimal ("d" format), which
				// matches the Int32.TryParse on load.
				NativeAPI.CDText_setItem(nativeCDText, CDTextType.Genre, key, item.Genre.ToString("d"));

				if (item.GenreText != null) {
					NativeAPI.CDText_setItem(nativeCDText, CDTextType.GenreText, key, item.GenreText);
				}

				if (item.Message != null) {
					NativeAPI.CDText_setItem(nativeCDText, CDTextType.Message, key, item.Message);
				}

				if (item.Performer != null) {
					NativeAPI.CDText_setItem(nativeCDText, CDTextType.Performer, key, item.Performer);
				}

				if (item.Songwriter != null) {
					NativeAPI.CDText_setItem(nativeCDText, CDTextType.Songwriter, key, item.Songwriter);
				}

				if (item.Title != null) {
					NativeAPI.CDText_setItem(nativeCDText, CDTextType.Title, key, item.Title);
				}

				if (item.UpcIsrc != null) {
					NativeAPI.CDText_setItem(nativeCDText, CDTextType.UpcIsrc, key, item.UpcIsrc);
				}
			}
		}
	}
}
