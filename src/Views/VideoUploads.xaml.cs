/*
 * Lets the user pick video files for upload and confirms exit while uploads are pending, all
 * driven through the messenger. An open-selector message without files shows a multi-select file
 * dialog filtered to trusted video formats. A message carrying files, as sent when files are
 * dropped on the upload button, skips that dialog. The chosen files are split by the account's
 * upload size limit: oversized ones are listed in a size-check dialog, and the rest go into one
 * reused selection window shown modally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using CalrotorAPI;
using ZenteLio.Helpers;
using ZenteLio.Messages;
using ZenteLio.ViewModel;
using ZenteLio.Views.Dialogs;

namespace ZenteLio.Views
{
    public partial class VideoUploads
    {
        /// <summary>
        /// Stops a second file dialog from opening while one is already up; it is cleared when the
        /// dialog ends and when the selector is closed by message.
        /// </summary>
        private bool isFileSelectorDialogVisible;
        private FileSizeCheck fileSizeCheck;

        /// <summary>
        /// Null when the DataContext is not a VideoUploadsViewModel.
        /// </summary>
        private VideoUploadsViewModel ViewModel { get { return DataContext as VideoUploadsViewModel; } }
        /// <summary>
        /// Created once and reused for every batch until Cleanup closes it on application exit.
        /// </summary>
        private readonly ViewUploadSelection viewUploadSelection;
        private ViewUploadSelection ViewUploadSelectionInstance { get { return viewUploadSelection; } }
        private IEnumerable<AcceptedFileExtension> acceptedFileExtensions = AcceptedFileExtension.GetAcceptedFormats();

        public VideoUploads()
        {
            InitializeComponent();

            // At construction the control may not sit in a window yet, so this owner can be null
            // until it is assigned again before display.
            viewUploadSelection = new ViewUploadSelection{Owner = Window.GetWindow(this)};

            Messenger.Default.Register<OpenUploadSelectorMessage>(this, ShowUploadSelector);
            Messenger.Default.Register<CloseUploadSelectorMessage>(this, msg =>
            {
                // Hiding rather than closing keeps the window usable for the next ShowDialog.
                ViewUploadSelectionInstance.Hide();
                isFileSelectorDialogVisible = false;
            });
            Messenger.Default.Register<ExitApplicationMessage>(this, msg => Cleanup());
            Messenger.Default.Register<ExitApplicationRequestedMessage>(this,WarnBeforeExit);
        }

        /// <summary>
        /// A fresh dialog per error report, since each one is closed after it is shown.
        /// </summary>
        private FileSizeCheck GetFileSizeCheck()
        {
            return new FileSizeCheck {Owner = Window.GetWindow(this)};
        }

        private void WarnBeforeExit(ExitApplicationRequestedMessage exitApplicationRequestedMessage)
        {
            // Short-circuit: with nothing pending the warning is skipped; otherwise exit proceeds
            // only if the user picks OK.
            if (!ViewModel.AreUploadsPending || ShowUploadsWarningDialog())
            {
                SendApplicationCloseMessage();
            }
        }

        private bool ShowUploadsWarningDialog()
        {
            var response = MessageBox.Show(Window.GetWindow(this), "There are active uploads in the queue. Are you sure you want to exit?", "Active Uploads",
                                           MessageBoxButton.OKCancel);
            return response == MessageBoxResult.OK;
        }
        
        private static void SendApplicationCloseMessage()
        {
            // Every registrant receives this, including this control, whose handler runs Cleanup.
            Messenger.Default.Send(new ExitApplicationMessage());
        }
        
        private void ShowUploadSelector(OpenUploadSelectorMessage openUploadSelectorMessage)
        {
            var files = openUploadSelectorMessage.Files;

            // Files supplied by the message, such as a drop, bypass the dialog; a null list while
            // a dialog is already open does nothing.
            if (files == null && !isFileSelectorDialogVisible)
            {
                try
                {
                    isFileSelectorDialogVisible = true;
                    var fileDialog = new OpenFileDialog
                    {
                        Filter = GetFilter(),
                        Multiselect = true,
                        CheckFileExists = true
                    };

                    // Cancelling returns false, so files stays null and nothing further happens.
                    if ((bool) fileDialog.ShowDialog(Window.GetWindow(this)))
                    {
                        files = fileDialog.FileNames;
                    }
                }
                finally
                {
                    isFileSelectorDialogVisible = false;
                }
            }

            if (files != null)
            {
                CheckFileSizeAndShowUploadSelection(files);
            }
        }

        private void CheckFileSizeAndShowUploadSelection(IEnumerable<string> files)
        {
            // The limit is nullable: when it is null, the lifted comparison below is false for
            // every file, so all of them count as allowed. With a 100 MB limit, a 150 MB file is
            // rejected.
            var maxFileUploadSizeBytes = AccountProvider.Current.MaxUploadFileSizeBytes;
            var filesBelowMaxFileSize = new List<string>();
            var filesExceedingMaxFileSize = new List<string>();

            foreach (var file in files)
            {
                var fi = new FileInfo(file);
                if (fi.Length > maxFileUploadSizeBytes)
                {
                    filesExceedingMaxFileSize.Add(file);
                }
                else
                {
                    filesBelowMaxFileSize.Add(file);
                }
            }

            // Size errors are shown before the selection window, which only receives the files
            // that passed.
            if (filesExceedingMaxFileSize.Any() && maxFileUploadSizeBytes != null)
            {
                ShowFileSizeErrors(filesExceedingMaxFileSize, (long)maxFileUploadSizeBytes);
            }

            if (filesBelowMaxFileSize.Any())
            {
                // The same selection window is reused for every batch. Init loads the new files
                // before it is shown modally, owned by the window that holds this control by now.
                ViewUploadSelectionInstance.Init(filesBelowMaxFileSize);
                ViewUploadSelectionInstance.Owner = Window.GetWindow(this);
                ViewUploadSelectionInstance.ShowDialog(); 
            }
        }

        private void ShowFileSizeErrors(List<string> filesExceedingMaxFileSize, long maxFileUploadSizeBytes)
        {
            var fileSizeCheckDialog = GetFileSizeCheck();
            fileSizeCheckDialog.MaxUploadSizeString = VideoDisplayStrings.GetFileSize(maxFileUploadSizeBytes);
            fileSizeCheckDialog.Files = new List<string>();
            foreach (var file in filesExceedingMaxFileSize)
            {
                fileSizeCheckDialog.Files.Add(VideoDisplayStrings.GetFileNameSizeMbString(file));
            }

            fileSizeCheckDialog.ShowDialog();
            // ShowDialog has returned by now, so closing here releases the dialog.
            fileSizeCheckDialog.Close();
        }

        private string GetFilter()
        {
            // A deferred query, enumerated twice: once for the combined pattern and once in the
            // loop.
            var sortedFormats = AcceptedFileExtension.GetTrustedFormats().OrderBy(f => f.GetDescription().ToLower());

            var extensions =
                sortedFormats.Select(s => "*" + s.GetExtension()).ToList();
            var allExtensions = string.Join(";", extensions);
            var allExtensionsDescription = string.Join(", ", extensions);

            // For formats with description D and extension E, this builds "All Videos (*E,
            // ...)|*E;..." followed by one "D (*E)|*E" pair per format, in the OpenFileDialog
            // filter syntax.
            var formatString = string.Format("All Videos ({0})|{1}", allExtensionsDescription, allExtensions);

            foreach (var format in sortedFormats)
            {
                formatString += string.Format("|{0} (*{1})|*{2}", format.GetDescription(), format.GetExtension(), format.GetExtension());
            }

            return formatString;
        }

        private void Cleanup()
        {
            if (viewUploadSelection != null)
            {
                viewUploadSelection.Close();
            }
        }

        private void UploadButton_DragCheck(object sender, DragEventArgs e)
        {
            // Anything that is not a file drop is refused outright.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            
            var files = (string[]) e.Data.GetData(DataFormats.FileDrop);
            // The drop is refused only when no dropped file has an accepted extension; one
            // accepted file leaves the default effect.
            if (files.All(file => !AcceptedFileExtension.IsAcceptedFormat(file)))
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        private void UploadButton_OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = (string[])e.Data.GetData(DataFormats.FileDrop);
                // Unaccepted files are dropped lazily, when the handler enumerates the sequence.
                var droppedAcceptedFiles = files.Where(AcceptedFileExtension.IsAcceptedFormat);
                
                // Files are non-null here even when the sequence is empty, so the file dialog is
                // skipped and an empty batch shows nothing.
                Messenger.Default.Send(new OpenUploadSelectorMessage{ Files = droppedAcceptedFiles});
            }
        }

        private void GridUploads_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press on the grid clears its selection.
            gridUploads.SelectedIndex = -1;
        }
    }
}
