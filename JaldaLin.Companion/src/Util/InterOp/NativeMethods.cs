/*
 * Wraps Windows shell, user32 and per-user registry operations in static methods. Every async
 * method runs its work through InterOpExecutionHelper.ExecuteAsync, so the Shell.Application and
 * WScript.Shell COM objects are created and used on an STA thread, and each folder, item, link and
 * shortcut object is released with FinalReleaseComObject in a finally block. File associations are
 * written as default values through RegistryUtility, and the shell is told to refresh associations
 * only when a value actually changed. SendCloseMessageToTopWindows is the one synchronous public
 * method and asks a process's windows to close by posting WM_CLOSE.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Threading.Tasks;

using Shell32;

using JaldaLin.IO;
using JaldaLin.Validations;

using Action = System.Action;

namespace JaldaLin.Companion.Util.InterOp
{
	internal static class NativeMethods
	{
		[DllImport("shell32.dll", CallingConvention = CallingConvention.Winapi)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		private static extern void SHChangeNotify(
			HChangeNotifyEventID           eventId,
			HChangeNotifyFlags             flags,
			IntPtr	                       item1,
			IntPtr	                       item2
		);

		private const uint WM_CLOSE = 0x10;

		/// <summary>
		/// Callback for EnumThreadWindows; returning true keeps the enumeration going.
		/// </summary>
		private delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

		/// <summary>
		/// Reads or writes a folder's customization settings; because PreserveSig is false, a
		/// failing HRESULT is thrown as an exception instead of returned.
		/// </summary>
		[DllImport("shell32.dll", CallingConvention = CallingConvention.Winapi, ExactSpelling = true, CharSet = CharSet.Unicode, PreserveSig = false)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		internal static extern void SHGetSetFolderCustomSettings(ref SHFOLDERCUSTOMSETTINGS pfcs, [MarshalAs(UnmanagedType.LPWStr)] string pszPath, FCS dwReadWrite);

		/// <summary>
		/// Used only by SendToRecycleBinAsync.
		/// </summary>
		[DllImport("shell32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, PreserveSig = false)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		private static extern void SHFileOperation(
			ref Data.SHFILEOPSTRUCT fileOp
		);

		[DllImport("user32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, PreserveSig = false)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		private static extern void PostMessage(
			IntPtr	hWnd,
			uint	msg,
			IntPtr	wParam,
			IntPtr	lParam
		);

		/// <summary>
		/// Calls the delegate once for each top-level window owned by the given thread.
		/// </summary>
		[DllImport("user32.dll")]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		private static extern bool EnumThreadWindows(
			int					dwThreadId,
			EnumThreadDelegate	lpfn,
			IntPtr				lParam
		);

		/// <summary>
		/// Collects the top-level windows of every thread in the process and posts WM_CLOSE to
		/// each, returning without waiting for any of them to close. For example, with three
		/// windows where one post fails, the method still returns normally because at least one
		/// message went out.
		/// </summary>
		public static void SendCloseMessageToTopWindows(Process process)
		{
			var hWnds        = new List<IntPtr>();
			// Holds only the latest failure; an earlier exception is overwritten by a later one.
			var capturedEx   = default(Exception);
			var messageSent  = false;

			foreach (ProcessThread thread in process.Threads)
			{
				try
				{
					if (thread != null)
					{
						EnumThreadWindows(
							thread.Id,
							(hWnd, lParam) =>
							{
								hWnds.Add(hWnd);
								return true;
							},
							IntPtr.Zero
						);
					}
				}
				catch (Exception enumThreadWindowsEx)
				{
					capturedEx = enumThreadWindowsEx;
				}
			}

			// Windows found on some threads take precedence over an enumeration error on others,
			// so the error is rethrown only when nothing was found.
			if (hWnds.Count == 0 && capturedEx != null)
			{
				// ExceptionDispatchInfo rethrows the captured exception with its original stack
				// trace.
				ExceptionDispatchInfo.Capture(capturedEx).Throw();
			}

			foreach (var hWnd in hWnds)
			{
				try
				{
					PostMessage(
						hWnd,
						WM_CLOSE,
						IntPtr.Zero,
						IntPtr.Zero
					);

					messageSent = true;
				}
				catch (Exception postMessageEx)
				{
					capturedEx = postMessageEx;
				}
			}

			// A post failure is rethrown only if no post succeeded; no windows and no errors gives
			// an InvalidOperationException naming the process id.
			if (!messageSent)
			{
				if (capturedEx != null)
					ExceptionDispatchInfo.Capture(capturedEx).Throw();
				else
					throw new InvalidOperationException($"No windows were discovered on the process {process.Id}");
			}
		}

		/// <summary>
		/// Writes every association and sends SHCNE_ASSOCCHANGED only if at least one registry
		/// value differed, so calling it again with the same data writes nothing and sends no
		/// notification.
		/// </summary>
		public static async Task EnsureAssociationsSetAsync(params FileAssociation[] associations)
		{
            await InterOpExecutionHelper.ExecuteAsync(() =>
			{
                var anythingChanged = false;
                foreach (var fileAssoc in associations)
                {
                    // The non-short-circuit |= makes every association get registered even after
                    // an earlier one has already reported a change.
                    anythingChanged |= RegisterFileExtension(fileAssoc);
                }
                if (anythingChanged)
                {
                    // SHCNF_FLUSH makes the call wait until the shell has processed the
                    // notification.
                    SHChangeNotify(
                        HChangeNotifyEventID.SHCNE_ASSOCCHANGED,
                        HChangeNotifyFlags.SHCNF_FLUSH,
                        IntPtr.Zero,
                        IntPtr.Zero
                    );
                }
            });
        }

		/// <summary>
		/// Mirror of EnsureAssociationsSetAsync: clears each association's values and notifies the
		/// shell only if some value was actually removed.
		/// </summary>
		public static async Task RemoveAssociationsAsync(params FileAssociation[] associations)
		{
            await InterOpExecutionHelper.ExecuteAsync(() =>
			{
                var anythingChanged = false;

                foreach (var fileAssoc in associations)
                {
                    anythingChanged |= RemoveFileExtensionRegistration(fileAssoc);
                }

                if (anythingChanged)
                {
                    SHChangeNotify(
                        HChangeNotifyEventID.SHCNE_ASSOCCHANGED,
                        HChangeNotifyFlags.SHCNF_FLUSH,
                        IntPtr.Zero,
                        IntPtr.Zero
                    );
                }
            });
        }

		/// <summary>
		/// Opens the shell namespace named by shellParentName, walks its items, and invokes
		/// shellVerb on the first item whose Path equals childItemPath ignoring case; if none
		/// matches, the task completes with nothing done.
		/// </summary>
		public static async Task ExecuteVerbOnShellChildItemAsync(string shellParentName, string childItemPath, string shellVerb)
		{
			Requires.NotNullOrEmpty(shellParentName, nameof(shellParentName));
			Requires.NotNullOrEmpty(childItemPath, nameof(childItemPath));
			Requires.NotNullOrEmpty(shellVerb, nameof(shellVerb));

            await InterOpExecutionHelper.ExecuteAsync(
				() =>
				{
					IShellDispatch4	pShell			= CreateShell();
					Folder		srcFolder		= null;

					srcFolder = pShell.NameSpace(shellParentName);

					try
					{
						foreach (FolderItem item in srcFolder.Items())
						{
							if (item != null)
							{
								try
								{
									if (string.Equals(item.Path, childItemPath, StringComparison.OrdinalIgnoreCase))
									{
										item.InvokeVerb(shellVerb);
										// Returning from inside the loop still runs both finally
										// blocks, releasing the matched item and then the folder.
										return;
									}
								}
								finally
								{
									// Each item is released as soon as it has been checked, so
									// only one item's COM reference is held at a time.
									Marshal.FinalReleaseComObject(item);
								}
							}
						}
					}
					finally
					{
						if (srcFolder != null)
						{
							Marshal.FinalReleaseComObject(srcFolder);
						}
					}
				}
			);
		}

		/// <summary>
		/// Returns the path of the folder NameSpace resolves from itemPath, read from the folder's
		/// own FolderItem (Self).
		/// </summary>
		public static async Task<string> ResolveShellFolderAsync(string itemPath)
		{
			Requires.NotNullOrEmpty(itemPath, nameof(itemPath));

			var result = await InterOpExecutionHelper.ExecuteAsync(() =>
			{
				IShellDispatch4	pShell			= CreateShell();
				Folder2		srcFolder		= null;

                try
                {
                    // The as-cast to Folder2, which exposes Self, turns both a null folder and a
                    // folder lacking that interface into the InvalidOperationException below.
                    srcFolder = pShell.NameSpace(itemPath) as Folder2;

					if (srcFolder == null)
					{
						throw new InvalidOperationException($"Unable to obtain a COM folder object instance for '{itemPath}'");
					}

					return srcFolder.Self.Path;
				}
				finally
				{
					if (srcFolder != null)
                    {
                        Marshal.FinalReleaseComObject(srcFolder);
					}
				}
			});

			return result;
		}

		/// <summary>
		/// Invokes shellVerb on the folder itself rather than on a child item, using the same
		/// Folder2 lookup and failure rule as ResolveShellFolderAsync.
		/// </summary>
		public static async Task ExecuteVerbOnShellFolderAsync(string itemPath, string shellVerb)
		{
			Requires.NotNullOrEmpty(itemPath, nameof(itemPath));
			Requires.NotNullOrEmpty(shellVerb, nameof(shellVerb));

            await InterOpExecutionHelper.ExecuteAsync(
				() =>
				{
					IShellDispatch4	pShell			= CreateShell();
					Folder2		srcFolder		= null;

					try
					{
						srcFolder = pShell.NameSpace(itemPath) as Folder2;

						if (srcFolder == null)
						{
							throw new InvalidOperationException($"Unable to obtain a COM folder object instance for '{itemPath}'");
						}

						srcFolder.Self.InvokeVerb(shellVerb);
					}
					finally
					{
						if (srcFolder != null)
						{
							Marshal.FinalReleaseComObject(srcFolder);
						}
					}
				}
			);
		}

		internal static async Task<bool> IsShellFolderAvailableAsync(string shellParentName)
		{
			Requires.NotNullOrEmpty(shellParentName, nameof(shellParentName));

			var result = await InterOpExecutionHelper.ExecuteAsync(() =>
			{
				IShellDispatch4	pShell			= CreateShell();
				Folder		srcFolder		= null;

				// A COMException or a null folder from NameSpace counts as unavailable.
				try
				{
					srcFolder = pShell.NameSpace(shellParentName);
					return srcFolder != null;
				}
				catch (COMException)
				{
					return false;
				}
				finally
				{
					// The folder is released straight away; only whether it could be obtained is
					// returned.
					if (srcFolder != null)
					{
						Marshal.FinalReleaseComObject(srcFolder);
					}
				}
			});

			return result;
		}

		/// <summary>
		/// Lists every non-null item of the shell folder as a ShellItem, in the order Items()
		/// yields them. For a link the target's path goes into ShortcutTargetPath; for other items
		/// it is null.
		/// </summary>
		internal static async Task<ShellItem[]> ListChildItemPathsAsync(string shellParentName)
		{
			Requires.NotNullOrEmpty(shellParentName, nameof(shellParentName));

			var result = await InterOpExecutionHelper.ExecuteAsync(() =>
			{
				var				memberItems		= new List<ShellItem>();
				IShellDispatch4	pShell			= CreateShell();
				Folder			srcFolder		= null;

				try
				{
					srcFolder = pShell.NameSpace(shellParentName);

					foreach (FolderItem item in srcFolder.Items())
					{
						if (item != null)
						{
							try
							{
								if (item.IsLink)
								{
									try
									{
										// The link object and its target are released in the inner
										// finally, before the outer finally releases the item
										// itself.
										var folderLinkItem = (Shell32.ShellLinkObject)item.GetLink;
										var targetLinkItem = default(Shell32.FolderItem);

										try
										{
											targetLinkItem = ((Shell32.IShellLinkDual2)folderLinkItem).Target;

											// If Target yields no item, the null-conditional
											// records a null target instead of failing.
											memberItems.Add(new ShellItem(item.Name, item.Path, targetLinkItem?.Path));
										}
										finally
										{
											if (targetLinkItem != null)
											{
												Marshal.FinalReleaseComObject(targetLinkItem);
											}
											Marshal.FinalReleaseComObject(folderLinkItem);
										}
									}
									catch (NotImplementedException)
									{
										// Only NotImplementedException is absorbed here, listing
										// the link without a target; any other failure ends the
										// listing and faults the task.
										memberItems.Add(new ShellItem(item.Name, item.Path, null));
									}
								}
								else
								{
									memberItems.Add(new ShellItem(item.Name, item.Path, null));
								}
							}
							finally
							{
                                Marshal.FinalReleaseComObject(item);
							}
						}
					}
				}
				finally
				{
					if (srcFolder != null)
					{
						Marshal.FinalReleaseComObject(srcFolder);
					}
				}

				return memberItems.ToArray();
			});

			return result;
		}

		/// <summary>
		/// Builds a .lnk file in shortcutFolderPath that points at targetFolderPath and returns the
		/// full path WSH reports for it. iconLocation is optional: null or empty leaves the
		/// shortcut's icon property untouched.
		/// </summary>
		internal static async Task<string> CreateShortcutAsync(string shortcutFolderPath, string shortcutName, string targetFolderPath, string iconLocation)
		{
			Requires.NotNullOrEmpty(shortcutFolderPath, nameof(shortcutFolderPath));
			Requires.NotNullOrEmpty(shortcutName, nameof(shortcutName));
			Requires.NotNullOrEmpty(targetFolderPath, nameof(targetFolderPath));

			var result = await InterOpExecutionHelper.ExecuteAsync(() =>
			{
				// For example, folder C:\Links and name Tools give C:\Links\Tools.lnk; a name with
				// a dot such as App.v2 has its last segment replaced, giving App.lnk.
				var shortcutFilePath = Path.ChangeExtension(Path.Combine(shortcutFolderPath, shortcutName), ".lnk");

				// The folder is passed to FileSystemUtilities.CreateFolder before the shortcut is
				// created and saved into it.
				FileSystemUtilities.CreateFolder(shortcutFolderPath);

				var shellDispatch	= CreateWsShell();
				// CreateWsShell returns the object typed as IWshShell, so it is cast back to
				// IWshShell3 to reach CreateShortcut.
				IWshRuntimeLibrary.IWshShell3 shell	= (IWshRuntimeLibrary.IWshShell3)shellDispatch;
				IWshRuntimeLibrary.IWshShortcut shortcut	= null;

				try
				{
					shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutFilePath);

					shortcut.TargetPath	= targetFolderPath;
					// The shortcut name doubles as its description text.
					shortcut.Description	= shortcutName;

					if (!string.IsNullOrEmpty(iconLocation))
					{
						shortcut.IconLocation = iconLocation;
					}
					shortcut.Save();

					return shortcut.FullName;
				}
				finally
				{
					if (shortcut != null)
                    {
                        Marshal.FinalReleaseComObject(shortcut);
					}
				}
			});

			return result;
		}

		/// <summary>
		/// Recycles path without a confirmation prompt, though the shell still warns when the item
		/// cannot be recycled and would be deleted permanently; any dialog is owned by
		/// mainWindowForm.
		/// </summary>
		public static async Task SendToRecycleBinWithUserInteractionAsync(string path, IWin32Window mainWindowForm)
            => await SendToRecycleBinAsync(path, FileOperationFlags.FOF_NOCONFIRMATION | FileOperationFlags.FOF_WANTNUKEWARNING, mainWindowForm);

        /// <summary>
        /// Recycles path showing no progress, confirmation or error dialogs, so no owner window is
        /// passed.
        /// </summary>
        public static async Task SendToRecycleBinSilentlyAsync(string path)
            => await SendToRecycleBinAsync(path, FileOperationFlags.FOF_SILENT | FileOperationFlags.FOF_NOCONFIRMATION | FileOperationFlags.FOF_NOERRORUI, null);

        /// <summary>
        /// FOF_ALLOWUNDO is always added to the caller's flags; it is what sends the deletion to
        /// the Recycle Bin instead of removing the item outright.
        /// </summary>
        private static async Task SendToRecycleBinAsync(string path, FileOperationFlags flags, IWin32Window mainWindowForm)
		{
            await InterOpExecutionHelper.ExecuteAsync(() =>
				{
					// SHFileOperation reads pFrom as a list of null-terminated paths closed by an
					// empty one, so the single path is followed by two null characters.
					var shfile = new Data.SHFILEOPSTRUCT()
					{
						wFunc  = Data.FileOperationType.FO_DELETE,
						pFrom  = path + '\0' + '\0',
						fFlags = (FileOperationFlags.FOF_ALLOWUNDO | flags)
					};

					// Without a form, hwnd stays zero and any dialog the shell shows has no owner
					// window.
					if (mainWindowForm != null)
                    {
                        shfile.hwnd = mainWindowForm.Handle;
					}

					SHFileOperation(
						ref shfile
					);
				}
			);
		}

		/// <summary>
		/// Creates a new Shell.Application automation object by ProgID on each call; it is only
		/// called inside ExecuteAsync delegates, so it is created on the STA thread.
		/// </summary>
		private static IShellDispatch4 CreateShell()
		{
			var shellType = Type.GetTypeFromProgID("Shell.Application");
			var pShell    = (IShellDispatch4)Activator.CreateInstance(
				shellType
			);

			return pShell;
		}

		/// <summary>
		/// Creates the WScript.Shell automation object by ProgID; it is used only by
		/// CreateShortcutAsync.
		/// </summary>
		private static IWshRuntimeLibrary.IWshShell CreateWsShell()
		{
			var shellType = Type.GetTypeFromProgID("WScript.Shell");
			var shell     = (IWshRuntimeLibrary.IWshShell3)Activator.CreateInstance(
				shellType
			);

			return shell;
		}

		/// <summary>
		/// Writes four default values under HKCU\Software\Classes: the extension key points to
		/// ProgId, the ProgId key holds the description, DefaultIcon holds the quoted icon path,
		/// and shell\open\command holds the launch command. Returns true if any of the four writes
		/// changed a value.
		/// </summary>
		private static bool RegisterFileExtension(FileAssociation fileAssoc)
		{
            var anythingChanged = false;
            // The trailing space separates the argument name from the quoted file placeholder that
            // follows it.
            var argumentName    = string.IsNullOrEmpty(fileAssoc.ExecutableArgumentName) ? string.Empty : fileAssoc.ExecutableArgumentName + " ";

            anythingChanged |= RegistryUtility.SetValue(
                $@"Software\Classes\{fileAssoc.Extension}",
                null,
                fileAssoc.ProgId
            );

            anythingChanged |= RegistryUtility.SetValue(
                $@"Software\Classes\{fileAssoc.ProgId}",
                null,
                fileAssoc.FileTypeDescription
            );

            anythingChanged |= RegistryUtility.SetValue(
                $@"Software\Classes\{fileAssoc.ProgId}\DefaultIcon",
                null,
                $"\"{fileAssoc.OverridenIconPath}\""
            );

            // For example, C:\App\app.exe with argument --open gives "C:\App\app.exe" --open "%1";
            // without an argument it gives "C:\App\app.exe" "%1".
            anythingChanged |= RegistryUtility.SetValue(
                $@"Software\Classes\{fileAssoc.ProgId}\shell\open\command",
                null,
                $"\"{fileAssoc.ExecutableFilePath}\" {argumentName}\"%1\""
            );
            return anythingChanged;
		}

		/// <summary>
		/// Deletes the default values written by RegisterFileExtension, child keys first. Because
		/// SetValue never creates a key for a null value, missing keys are skipped and the keys
		/// themselves stay in place. Returns true if any value existed and was removed.
		/// </summary>
		private static bool RemoveFileExtensionRegistration(FileAssociation fileAssoc)
		{
			var anythingChanged = false;

			anythingChanged |= RegistryUtility.SetValue(
				$@"Software\Classes\{fileAssoc.ProgId}\DefaultIcon",
				null,
				null
			);

			anythingChanged |= RegistryUtility.SetValue(
				$@"Software\Classes\{fileAssoc.ProgId}\shell\open\command",
				null,
				null
			);

			anythingChanged |= RegistryUtility.SetValue(
				$@"Software\Classes\{fileAssoc.Extension}",
				null,
				null
			);

			anythingChanged |= RegistryUtility.SetValue(
				$@"Software\Classes\{fileAssoc.ProgId}",
				null,
				null
			);

			anythingChanged |= RegistryUtility.SetValue(
				$@"Software\Classes\{fileAssoc.Extension}",
				null,
				null
			);

            return anythingChanged;
		}
	}
}
