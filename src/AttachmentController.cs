/*
 * Keeps the ordered list of attachments for one send: an optional top-page item at index 0,
 * followed by TIFF items built from file paths. Every reorder, rename, insert and removal is
 * repeated on MainForm's list view using the same index. Before sending, GetAllPageCount and
 * GetAllPageSize check the items and total them. CopyFilesToTempDirectory then copies each item
 * into a numbered per-send folder and records its TempFilePath, which GetAttachment and SaveFiles
 * read, so the copy step must run first. Item and its two subclasses carry each entry's paths,
 * display name and flags, and AttachmentException carries what a message box needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace Meldaria
{

	public class AttachmentController
	{

		/// <summary>
		/// Form whose list view is kept in step with list; each change here is followed by a
		/// matching call on it with the same index.
		/// </summary>
		MainForm mainForm;
		/// <summary>
		/// Holds Item objects in display order; AddTopPage inserts the top page at index 0 and
		/// RemoveTopPage removes index 0.
		/// </summary>
		System.Collections.ArrayList list = new System.Collections.ArrayList();

		public AttachmentController(MainForm mainForm)
		{
			this.mainForm = mainForm;
		}

		/// <summary>
		/// Wraps each path in a TiffPageItem appended after the existing items, then has the form
		/// rebuild its whole list view once.
		/// </summary>
		public void Add(string[] files)
		{
			foreach(string path in files)
			{
				list.Add(new TiffPageItem(path));
			}

			mainForm.RefreshAllListView();
		}

		public object[] GetAllItems()
		{
			Logger.Debug("called");
			return list.ToArray();
		}

		public string[] GetAllFileName()
		{
			List<string> files = new List<string>();

			foreach(object o in list)
			{
				Item item = (Item) o;
				// Display name plus extension, e.g. a TiffPageItem from "scan.TIF" gives
				// "scan.TIF", and the top page gives its view name plus ".txt".
				files.Add(item.ViewName + item.ExtName);
			}
			return files.ToArray();
		}

		public object GetItem(int index)
		{
			Logger.Debug("index=" + index);
			return list[index];
		}

		public bool IsItemViewable(int index)
		{
			Item item = (Item) list[index];
			Logger.Debug("index(" + index + ") viewable=" + item.Viewable);
			return item.Viewable;
		}

		public bool IsItemRemovable(int index)
		{
			Item item = (Item) list[index];
			Logger.Debug("index(" + index + ") removable=" + !item.TopPage);
			// The top page can't be removed or renamed; any other item can.
			return !item.TopPage;
		}

		public bool IsItemRenamable(int index)
		{
			Item item = (Item) list[index];
			Logger.Debug("index(" + index + ") renamable=" + !item.TopPage);
			return !item.TopPage;
		}

		public bool IsItemUpMovable(int index)
		{
			Item item = (Item) list[index];
			Item item0 = (Item) list[0];
			// True only for a non-top item at index 1 or later, or at index 2 or later when index
			// 0 holds the top page, so nothing can move above the top page. Example: with the top
			// page at 0, index 1 gives false and index 2 gives true.
			if(!item.TopPage && list.Count >= 2 && index >= 1)
			{
				if(!item0.TopPage || (item0.TopPage && index >= 2))
				{
					Logger.Debug("index(" + index + ") removable=true");
					return true;
				}
			}

			Logger.Debug("index(" + index + ") removable=false");
			return false;
		}

		public bool IsItemDownMovable(int index)
		{
			Item item = (Item) list[index];
			// True for any non-top item that is not the last one.
			if(!item.TopPage && list.Count >= 2 && index < list.Count - 1)
			{
				Logger.Debug("index(" + index + ") removable=true");
				return true;
			}

			Logger.Debug("index(" + index + ") removable=false");
			return false;
		}

		public void UpItem(int index)
		{
			Logger.Debug("index=" + index + ", list.count=" + list.Count);

			// Swaps the item with its predecessor and asks the form to swap the same two rows;
			// TopPage is not checked here, so callers rely on IsItemUpMovable first.
			if(list.Count >= 2 && index >= 1)
			{
				Item preItem = (Item) list[index -1];
				Item item    = (Item) list[index];

				list[index - 1] = item;
				list[index] = preItem;

				mainForm.AlternateListBoxItem(index, index - 1);
			}
		}

		public void DownItem(int index)
		{
			Logger.Debug("index=" + index + ", list.count=" + list.Count);

			// Mirror of UpItem; callers rely on IsItemDownMovable to keep the top page in place.
			if(list.Count >= 2 && index < list.Count - 1)
			{
				Item item     = (Item) list[index];
				Item nextItem = (Item) list[index + 1];
				list[index] = nextItem;
				list[index + 1] = item;

				mainForm.AlternateListBoxItem(index, index + 1);
			}
		}

		public void RemoveItem(int index)
		{
			Logger.Debug("index=" + index);
			Logger.Debug("DialogResult=Yes");
			// The file is deleted before RemoveAt so that index still points at the right item;
			// the form row is removed in either case.
			if(list.Count >= 1)
			{
				// remove file
				RemoveFile(index);
				// remove item
				list.RemoveAt(index);
			}
			mainForm.RemoveItem(index);
		}

		public void RemoveFile(int index)
		{
			// Delete failures are only logged, so the caller still drops the list entry. For the
			// top page FilePath is empty, so File.Delete throws and that is logged too.
			try
			{
				Item item = (Item) list[index];
				File.Delete(item.FilePath);
			}
			catch(Exception e)
			{
				Logger.Debug("file index=" + index + ", " + e.Message);
			}
		}

		public void RemoveAllFiles()
		{
			foreach(object o in list)
			{
				Item item = (Item) o;
				// The top page is skipped; the list itself is left unchanged.
				if(!item.TopPage)
				{
					try{
						File.Delete(item.FilePath);
					}catch(Exception e){
						Logger.Error(e.Message);
					}
				}
			}
		}

		public void RenameItem(int index, string name)
		{
			Logger.Debug("index=" + index + ", name=" + name);
			Item item = (Item)list[index];
			item.ViewName = name;
			// Item is a class, so setting ViewName already changes the stored object; the form is
			// then told the new name for the same row.
			list[index] = item;
			mainForm.RenameItem(index, name);
		}

		public void ViewItem(int index)
		{
			Item item = (Item) list[index];

			// The top page reopens its existing file (ViewTopPage(false)); other items go to the
			// TIFF viewer.
			if(item.TopPage)
			{
				ViewTopPage(false);
			}
			else
			{
				ViewTiff(item.FilePath);
			}
		}

		// send status top page
		public void AddTopPage()
		{
			Logger.Debug("add top page");
			Item item = new TopPageItem();
			// Inserting at 0 shifts list indexes and form rows together; ViewTopPage(true) resets
			// the top-page file from the template and opens it before the form row appears.
			list.Insert(0, item);
			ViewTopPage(true);
			mainForm.InsertItem(0, item);
		}

		public void RemoveTopPage()
		{
			Logger.Debug("remove top page");
			// Removes whatever is first, so it must only be called while the top page is at index
			// 0.
			list.RemoveAt(0);
			mainForm.RemoveItem(0);
		}

		public void ViewTopPage(bool newCreate)
		{
			try
			{
				// 送付状テンプレートを読込み

				if(newCreate)
				{
					if(File.Exists(Settings.TemplateFilePath))
					{
						File.Copy(Settings.TemplateFilePath,Settings.TopPageFilePath,true);
					}
					else
					{
						// none create empty file
						using(File.Create(Settings.TopPageFilePath))
						{}
					}
	
				}
				else
				{
					if(!File.Exists(Settings.TopPageFilePath))
					{
						// none create empty file
						using(File.Create(Settings.TopPageFilePath))
						{}
					}
				}

				// Opens the file with its associated program; the using disposes only the Process
				// handle and does not wait. Failures are only logged.
				using(System.Diagnostics.Process.Start(Settings.TopPageFilePath))
				{}
			}
			catch(Exception e)
			{
				Logger.Error("cannot start " + Settings.TemplateFilePath + ", message=" + e.Message);
			}
		}

		public void ViewTiff(string path)
		{
			try
			{
				// The viewer is built for its effect of showing the file; errors are logged and
				// shown in a dialog, not rethrown.
				new TiffViewer(path, "EVDEFEN Driver ");
			}
			catch(Exception e)
			{
				Logger.Error("cannot start " + path + ", message=" + e.Message);
				MessageForm.ShowDialog(mainForm, e.Message, "EVDEFEN Driver ", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public int GetAllPageCount()
		{
			// The top page counts as 1 page when its file exists. A top page whose file is missing
			// falls to the else branch, where its empty FilePath fails the existence check. Each
			// other item must exist and be viewable, and adds its frame count, e.g. a 3-page TIFF
			// plus the top page gives 4.
			int pageCount = 0;

			try
			{
				foreach(object o in list)
				{
					Item item = (Item) o; 

					if(item.TopPage && File.Exists(Settings.TopPageFilePath))
					{
						pageCount += 1;
					}
					else
					{

						if(!File.Exists(item.FilePath))
						{
							throw new AttachmentException("EVDEFEN Driver ", "添付ファイルが見つかりません (" + item.ViewName + ")", MessageBoxIcon.Error, MessageBoxButtons.OK);
						}

						if(!item.Viewable)
						{
							throw new AttachmentException("EVDEFEN Driver ", "添付ファイルの形式が不正です (" + item.ViewName + ")", MessageBoxIcon.Error, MessageBoxButtons.OK);
						}

						// Disposed in the finally below, since Image.FromFile keeps the file open
						// until disposal.
						System.Drawing.Image image = System.Drawing.Image.FromFile(item.FilePath);
					
						try
						{
							Guid objGUID   = image.FrameDimensionsList[0];
							FrameDimension framedimension = new FrameDimension(objGUID);
							int frameCount = image.GetFrameCount(framedimension);
							Logger.Debug(item.FilePath + ", count=" + frameCount);
							pageCount += frameCount;
						}
						finally
						{
							if(image != null)
							{
								image.Dispose();
							}
						}
					}
				}

				// Totals above Const.MAX_PAGE_COUNT are refused. Other failures are rewrapped
				// below, so callers catch only AttachmentException.
				if(pageCount > Const.MAX_PAGE_COUNT)
				{
					throw new AttachmentException("EVDEFEN Driver ", "トータルのページ数は32より多いため、送信できません。", MessageBoxIcon.Warning, MessageBoxButtons.OK);	
				}
			}
			catch(AttachmentException ae)
			{
				Logger.Debug(ae.Message);
				throw ae;
			}
			catch(Exception e)
			{
				Logger.Debug(e.Message);
				throw new AttachmentException("EVDEFEN Driver ", e.Message, MessageBoxIcon.Error, MessageBoxButtons.OK);
			}

			Logger.Debug("sum page count=" + pageCount);
			return pageCount;
		}

		public long GetAllPageSize()
		{
			// Sums the byte sizes of all non-top files; an existing top-page file adds nothing.
			long size = 0;

			try
			{
				foreach(object o in list)
				{
					Item item = (Item) o; 

					if(item.TopPage && File.Exists(Settings.TopPageFilePath))
					{
					}
					else
					{

						if(!File.Exists(item.FilePath))
						{
							throw new AttachmentException("EVDEFEN Driver ", "添付ファイルが見つかりません (" + item.ViewName + ")", MessageBoxIcon.Error, MessageBoxButtons.OK);
						}

						FileInfo fi = new FileInfo(item.FilePath);
						size += fi.Length;
					}
				}
			}
			catch(AttachmentException ae)
			{
				Logger.Debug(ae.Message);
				throw ae;
			}
			catch(Exception e)
			{
				Logger.Debug(e.Message);
				throw new AttachmentException("EVDEFEN Driver ", e.Message, MessageBoxIcon.Error, MessageBoxButtons.OK);
			}

			// Converts to whole kilobytes, then scales by 8/6 for Base64 growth, with integer
			// division at each step: 61,440 bytes gives 60 KB, then 480/6 = 80. The result is in
			// KB, not bytes.
			int size1 = (int) size / 1024;
			int size2 = size1 * 8 / 6;
			Logger.Debug("size(B)="  + size + ", size(KB)="  + size1 + ", base64size(KB)=" + size2);
			return size2;
		}

		public bool IsValidFileName(string name)
		{
			try
			{
				// Tests the name by creating and deleting "<name>.tif" in the per-send folder,
				// e.g. SendCount 42 gives "00000042_PXX". Any exception, such as invalid
				// characters, returns false.
				string destDir = System.IO.Path.Combine(Settings.TemporaryDirectory, String.Format("{0:D8}_PXX",Settings.SendCount));
				if(!Directory.Exists(destDir))
				{
					Directory.CreateDirectory(destDir);
				}

				string path = System.IO.Path.Combine(destDir, name + ".tif");
				using(File.Create(path))
				{}
				File.Delete(path);
			}
			catch(Exception e)
			{
				Logger.Debug(e.Message);
				return false;
			}
			return true;
		}

		public void CopyFilesToTempDirectory()
		{
			try
			{
				// One-based position used in folder names, so each item gets its own folder.
				int i = 1;

				foreach(object o in list)
				{
					Item item = (Item) o;
					string srcPath = "";
					string extn = "";

					if(item.TopPage)
					{
						srcPath = Settings.TopPageFilePath;
						extn = ".txt";
					}
					else
					{
						srcPath = item.FilePath;
						extn = ".tif";
					}

					if(!File.Exists(srcPath))
					{
						throw new AttachmentException("EVDEFEN Driver ", "添付ファイルが見つかりません (" + item.ViewName + ")", MessageBoxIcon.Error, MessageBoxButtons.OK);
					}

					// E.g. SendCount 42, second item gives "00000042_P02". The top page is copied
					// as .txt and the others as .tif, under the view name with half-width kana
					// made full-width.
					string destDir = System.IO.Path.Combine(Settings.TemporaryDirectory, String.Format("{0:D8}_P{1:D2}",Settings.SendCount, i));
					if(!Directory.Exists(destDir))
					{
						Directory.CreateDirectory(destDir);
					}

					string destPath = System.IO.Path.Combine(destDir, Utils.HalfKanaToFull(item.ViewName) + extn);
					File.Copy(srcPath, destPath, true);
					// GetAttachment and SaveFiles read this path later. A missing source throws,
					// and copies already made remain.
					item.TempFilePath = destPath;
					Logger.Debug("copy " + item.FilePath + " to " + destPath);
					i++;
				}


				if(mainForm.ProcedureMode == MainForm.ProcedureType.File)
				{
					string destPath = GetDestFilePathTemp();

					// In File mode the form's destination file is also copied, to "_address.txt"
					// in the "_PXX" folder.
					File.Copy(mainForm.DestFilePath, destPath, true);
					Logger.Debug("copy " + mainForm.DestFilePath + " to " + destPath);
				}
			}
			catch(AttachmentException ae)
			{
				Logger.Debug(ae.Message);
				throw ae;
			}
			catch(Exception e)
			{
				Logger.Debug(e.Message);
				throw new AttachmentException("EVDEFEN Driver ", e.Message, MessageBoxIcon.Error, MessageBoxButtons.OK);
			}
		}



		public string ReadTopPage()
		{
			string ret = "";
			try
			{
				// Reads as Shift_JIS and puts CRLF before every line, e.g. lines "A" and "B" give
				// "\r\nA\r\nB"; an empty file gives "".
				using(StreamReader sr = new StreamReader(Settings.TopPageFilePath, Encoding.GetEncoding("shift_jis")))
				{
					string line;
					while((line = sr.ReadLine())!=null)
					{
						ret += "\r\n" + line;
					}
				}
			}
			catch(Exception e)
			{
				Logger.Error(e.Message);
				throw new AttachmentException("EVDEFEN Driver ", "送付状の読込に失敗しました。", MessageBoxIcon.Error, MessageBoxButtons.OK);
			}
			return ret;
		}

		public List<string> GetAttachment()
		{
			List<string> ret = new List<string>();
			try
			{
				foreach(object o in list)
				{
					Item item = (Item) o;
					// TempFilePath is null unless CopyFilesToTempDirectory has run.
					if(!item.TopPage)
					{
						ret.Add(item.TempFilePath);
					}
				}

				if(mainForm.ProcedureMode == MainForm.ProcedureType.File)
				{
					// In File mode the "_address.txt" path is added last.
					string file = GetDestFilePathTemp();
					ret.Add(file);
				}
			}
			catch(Exception e)
			{
				Logger.Debug(e.Message);
				throw new AttachmentException("EVDEFEN Driver ", "添付ファイルの読込みに失敗しました。", MessageBoxIcon.Error, MessageBoxButtons.OK);
			}
			return ret;
		}

		
		private string GetDestFilePathTemp()
		{
			// Shared by CopyFilesToTempDirectory and GetAttachment so both use the same path; it
			// creates the folder as a side effect.
			string destDir = System.IO.Path.Combine(Settings.TemporaryDirectory, String.Format("{0:D8}_PXX",Settings.SendCount));
			if(!Directory.Exists(destDir))
			{
				Directory.CreateDirectory(destDir);
			}

			string destPath = System.IO.Path.Combine(destDir, "_address.txt");
			return destPath;
		}


		public void SaveFiles()
		{
			CollectDataType data = Settings.CollectData;
			// Only for Files or LogAndFiles are temp copies kept in SendFileDirectory.
			if(data == CollectDataType.Files || data == CollectDataType.LogAndFiles)
			{
				try
				{
					string srcPath = "";
					string destPath = "";
					string extn = "";
					int i = 1;
					foreach(object o in list)
					{
						Item item = (Item) o;
						if(item.TopPage)
						{
							extn = ".txt";
						}
						else
						{
							extn = ".tif";
						}
						srcPath = item.TempFilePath;
						// E.g. SendCount 42 with the top page first gives "00000042_P01.txt". An
						// error is logged and ends the loop, so later files are not copied.
						destPath = System.IO.Path.Combine(Settings.SendFileDirectory, String.Format("{0:D8}_P{1:D2}{2}",Settings.SendCount, i, extn));
						File.Copy(srcPath, destPath, true);
						Logger.Debug("copy " + srcPath + " to " + destPath);
						i++;
					}
				}
				catch(Exception e)
				{
					Logger.Error(e.Message);
				}
			}
		}
	}

	/// <summary>
	/// Viewable and TopPage have only getters, so subclasses set them through the protected fields
	/// in their constructors.
	/// </summary>
	class Item
	{
		protected string filePath;
		protected string tempFilePath;
		protected string viewName;
		protected string extName;
		protected bool viewable;
		protected bool topPage;

		public string FilePath
		{
			get { return filePath;}
			set { filePath = value;}
		}
		public string TempFilePath
		{
			get { return tempFilePath;}
			set { tempFilePath = value;}
		}
		public string ViewName
		{
			get { return viewName;}
			set { viewName = value;}
		}
		public string ExtName
		{
			get { return extName;}
			set { extName = value;}
		}
		public bool Viewable
		{
			get { return viewable;}
		}

		public bool TopPage
		{
			get { return topPage;}
		}

		public Item()
		{
		}

		public override string ToString()
		{
			return ViewName;
		}
	}
	
	/// <summary>
	/// Has no file path of its own; the controller uses Settings.TopPageFilePath wherever TopPage
	/// is true.
	/// </summary>
	class TopPageItem : Item
	{
		public TopPageItem()
		{
			this.topPage = true;
			Logger.Debug("top page attachemnt");
			// topPage 
			this.filePath = "";
			Logger.Debug("filePath=" + this.filePath);
			this.viewName = "送付状";
			Logger.Debug("fileName=" + this.viewName);
			this.viewable = true;
			this.extName = ".txt";
		}
	}
	class TiffPageItem : Item
	{
		public TiffPageItem(string path)
		{
			this.topPage = false;
			Logger.Debug("normal attachment");
			// tiffPage
			filePath = path;
			Logger.Debug("filePath=" + FilePath);
			viewName = System.IO.Path.GetFileNameWithoutExtension(FilePath);
			Logger.Debug("fiewName=" + ViewName);
			extName = System.IO.Path.GetExtension(FilePath);

			// Viewable only if the file exists and its extension is .tif or .tiff in any case;
			// e.g. "a.TIFF" is viewable and a missing "b.tif" is not.
			if(File.Exists(FilePath))
			{
				if(extName.ToLower()==".tiff" || extName.ToLower()==".tif")
				{
					viewable = true;
					return;
				}
			}
			viewable = false;
			return;
		}
	}
	
	public class AttachmentException : Exception
	{
		/// <summary>
		/// Public fields let the catcher show the dialog exactly as it was built; msg repeats
		/// Message.
		/// </summary>
		public MessageBoxIcon icon;
		public MessageBoxButtons buttons;
		public string title;
		public string msg;
		public AttachmentException(string title, string msg, MessageBoxIcon icon, MessageBoxButtons buttons) : base(msg)
		{
			this.title = title;
			this.msg = msg;
			this.icon = icon;
			this.buttons = buttons;
		}
	}
}
