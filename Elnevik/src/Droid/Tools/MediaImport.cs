/*
 * Imports media into memory for the Forms layer, using activity results that MainActivity raises
 * through OnActivityResultEvent and handing results back through TaskCompletionSource tasks.
 * ImportFilesAsync creates the completion source, subscribes the shared handler and starts the
 * chooser. Activity_OnActivityResultEvent then tells the request codes apart, completes the
 * matching task and unsubscribes. Each picked URI goes through LoadUri, which reads the display
 * name and looks up a local path via GetPathToImage for the file date and EXIF orientation. It
 * then reads the bytes and re-encodes images whose orientation is not Normal.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Elnevik.Droid.Tools;
using Elnevik.Tools;
using SelriVex.Tools.Logger;
using Java.IO;
using Java.Nio;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using AUri = Android.Net.Uri;

[assembly: Dependency(typeof(MediaImport))]
namespace Elnevik.Droid.Tools
{
    class MediaImport : IMediaImport
    {
        /// <summary>
        /// Camera output file; on success the handler reads it into memory and deletes it
        /// afterwards.
        /// </summary>
        Java.IO.File photo;

        /// <summary>
        /// Request codes passed to StartActivityForResult; the shared handler compares them with
        /// the returned requestCode to choose which completion source to complete.
        /// </summary>
        private const int REQUEST_OPEN_FILE = 83;
        private const int REQUEST_IMAGE_CAPTURE = 84;
        /// <summary>
        /// Completed by the result handler and replaced on every ImportFilesAsync call, so only the
        /// latest pending import receives a result.
        /// </summary>
        private TaskCompletionSource<List<MediaImportResult>> importFileCompletionSource;
        private TaskCompletionSource<MediaImportResult> takePhotoCompletionSource;
        private MainActivity Activity;

        public MediaImport()
        {
            // The current Forms context must be a MainActivity, otherwise this cast throws
            // InvalidCastException and the service cannot be created.
            Activity = (MainActivity)Forms.Context;

        }

        /// <summary>
        /// Receives every activity result MainActivity raises while subscribed; results with other
        /// request codes are ignored and leave the subscription in place.
        /// </summary>
        private void Activity_OnActivityResultEvent(int requestCode, Android.App.Result resultCode, Intent intentData)
        {
            if (requestCode == REQUEST_IMAGE_CAPTURE)
            {
                if (resultCode == Result.Ok)
                {
                    try
                    {
                        
                        FileStream filestream = System.IO.File.OpenRead(photo.AbsolutePath);
                        var memStream = new MemoryStream();
                        filestream.CopyTo(memStream);

                        // The camera result always gets the fixed name "camera.jpg"; the temporary
                        // file is deleted only after the task has been completed.
                        takePhotoCompletionSource?.SetResult(new MediaImportResult() { Success = true, Content = memStream.ToArray(), Name = "camera.jpg", Extension = ".jpg" });

                        photo.Delete();
                    }
                    catch (Exception ex)
                    {
                        SelriVex.Tools.Logger.Log.Error(LOG_CHANNEL.CORE, "Could not load Image data (MediaImport):", ex);
                        // A read failure still completes the task, with Success false, so the
                        // awaiting caller is not left waiting.
                        takePhotoCompletionSource?.SetResult(new MediaImportResult() { Success = false });
                    }
                }
                else
                {
                    takePhotoCompletionSource?.SetResult(new MediaImportResult() { Success = false });
                }
                // Unsubscribing pairs with the subscription made before the activity was started,
                // so later results no longer reach this instance.
                Activity.OnActivityResultEvent -= Activity_OnActivityResultEvent;
            }
            else if (requestCode == REQUEST_OPEN_FILE)
            {
                if (resultCode == Result.Ok)
                {
                    // Without a pending completion source an OK result is dropped without
                    // completing anything.
                    if (importFileCompletionSource != null)
                    {
                        List<MediaImportResult> result = new List<MediaImportResult>();

                        // Shared by the single and multiple selection paths; null URIs, failed
                        // loads and exceptions are skipped, so one bad item does not stop the
                        // others and the list holds only successful results.
                        void AddFileFromUriToList(AUri uri)
                        {
                            if (uri != null)
                            {
                                try
                                {
                                    // Loads through DeviceHelper.MainActivity rather than the
                                    // Activity field.
                                    var importResult = LoadUri(DeviceHelper.MainActivity, uri);

                                    if (importResult.Success)
                                    {
                                        result.Add(importResult);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    SelriVex.Tools.Logger.Log.Error(LOG_CHANNEL.CORE, "Could not load Media. (nicht lokal?)", ex);
                                }
                            }
                        }

                        // With ExtraAllowMultiple the provider may return several URIs in
                        // ClipData, while a single pick arrives in Data; three selected images
                        // give ItemCount 3 and three LoadUri calls.
                        if (intentData != null)
                        {
                            var dataClipData = intentData.ClipData;
                            if (dataClipData != null)
                            {
                                for (int i = 0; i < dataClipData.ItemCount; i++)
                                {
                                    AddFileFromUriToList(dataClipData.GetItemAt(i).Uri);
                                }
                            }
                            else
                            {
                                AddFileFromUriToList(intentData.Data);
                            }
                        }

                        // Completes even when the list is empty, for example when every picked
                        // item failed to load.
                        importFileCompletionSource.SetResult(result);
                    }


                }
                else
                {
                    // Cancel or failure yields a list with one entry whose Success is false,
                    // unlike the OK path, whose list holds only successes.
                    importFileCompletionSource?.SetResult(new List<MediaImportResult>() { new MediaImportResult() { Success = false } });
                }
                Activity.OnActivityResultEvent -= Activity_OnActivityResultEvent;
            }
        }

        public Task<List<MediaImportResult>> ImportFilesAsync(bool multi)
        {
            // Public entry point; it always filters to images and uses REQUEST_OPEN_FILE.
            return ImportFilesAsync(multi, "image/*", "Select Images", REQUEST_OPEN_FILE);
        }

        private Task<List<MediaImportResult>> ImportFilesAsync(bool multi, string type, string title, int requestCode)
        {
            importFileCompletionSource = new TaskCompletionSource<List<MediaImportResult>>();

            try
            {
                Intent intent = new Intent(Intent.ActionGetContent);
                intent.SetType(type);
                if (multi) intent.PutExtra(Intent.ExtraAllowMultiple, true);
                // Subscribing before StartActivityForResult puts the handler in place before any
                // result can come back.
                Activity.OnActivityResultEvent += Activity_OnActivityResultEvent;
                Activity.StartActivityForResult(Intent.CreateChooser(intent, title), requestCode);
            }
            catch (Exception e)
            {
                SelriVex.Tools.Logger.Log.Error(LOG_CHANNEL.CORE, "Error while executing ImportFileAsync: " + e.GetType().ToString() + ": " + e.Message, e);
                // A failure while starting the chooser completes the task at once with a single
                // failed entry.
                importFileCompletionSource.SetResult(new List<MediaImportResult>() { new MediaImportResult() { Success = false } });
            }

            return importFileCompletionSource.Task;
        }

        /// <summary>
        /// Returns a file system path for a content URI, or null on any exception. It first tries
        /// the _data column of the URI itself; if the provider has no such column, the URI is
        /// treated as a document and its id is looked up in MediaStore.
        /// </summary>
        private static string GetPathToImage(MainActivity mainactivity, AUri contentURI)
        {
            ICursor cursor = null;

            try
            {
                string result = string.Empty;
                cursor = mainactivity.ContentResolver.Query(contentURI, null, null, null, null);
                cursor.MoveToFirst();
                int dataColumn = cursor.GetColumnIndex(MediaStore.MediaColumns.Data);
                if (dataColumn != -1)
                {
                    mainactivity.ContentResolver.GetType(contentURI);
                    result = cursor.GetString(dataColumn);
                }
                else
                {
                    var docID = DocumentsContract.GetDocumentId(contentURI);
                    // Document ids have the form type:id, so "image:42" gives type "image" and id
                    // "42"; an id without a colon makes index 1 throw, which ends in the null
                    // return.
                    var id = docID.Split(':')[1];

                    var whereSelect = "_id=?";
                    var projections = new[] { MediaStore.Images.Media.InterfaceConsts.Data };
                    var imgUri = MediaStore.Images.Media.InternalContentUri;
                    var externalUri = MediaStore.Images.Media.ExternalContentUri;
                    var imageType = docID.Split(':')[0];

                    // Video ids switch the lookup URIs to the video tables; any other type keeps
                    // the image tables.
                    switch (imageType)
                    {
                        case "video":
                            imgUri = MediaStore.Video.Media.InternalContentUri;
                            externalUri = MediaStore.Video.Media.ExternalContentUri;
                            whereSelect = "_id=?";
                            projections = new[] { MediaStore.Video.Media.InterfaceConsts.Data };
                            break;
                        case "image":
                            whereSelect = "_id=?";
                            projections = new[] { MediaStore.Images.Media.InterfaceConsts.Data };
                            break;
                    }

                    projections = new[] { MediaStore.Images.Media.InterfaceConsts.Data };
                    // Internal storage is queried first, and external storage only when that
                    // returns no rows.
                    cursor = mainactivity.ContentResolver.Query(imgUri, projections, whereSelect, new[] { id }, null);

                    if (cursor.Count == 0)
                    {
                        cursor = mainactivity.ContentResolver.Query(externalUri, projections, whereSelect, new[] { id }, null);
                    }

                    var columnIndex = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
                    // If neither table has the id, the cursor has no row and GetString throws,
                    // which gives null.
                    cursor.MoveToFirst();
                    result = cursor.GetString(columnIndex);
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Releases the cursor held in the variable at exit, on success and on failure
                // alike.
                if (cursor != null)
                {
                    cursor.Close();
                    cursor.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads a content URI fully into a MediaImportResult whose Success is always true when the
        /// method returns; exceptions from the name query or the stream read propagate to the
        /// caller.
        /// </summary>
        public static MediaImportResult LoadUri(MainActivity mainActivity, AUri uri)
        {
            //Dateinamen aus URI extrahieren
            string[] filterResourceArray = new string[] { Android.Provider.OpenableColumns.DisplayName };
            Android.Database.ICursor cursor = mainActivity.ContentResolver.Query(uri, filterResourceArray, null, null, null);
            cursor.MoveToFirst();
            // DisplayName is the name the provider shows, which may differ from the name of any
            // local file.
            string fileName = cursor.GetString(cursor.GetColumnIndex(Android.Provider.OpenableColumns.DisplayName));
            cursor.Close();

            //Pfad zum lokalen Speicher feststellen
            string localPath = GetPathToImage(mainActivity, uri);

            // LastWriteDate ermitteln, wenn File local ist
            DateTime lastWriteDate = localPath != null ? System.IO.File.GetLastWriteTime(localPath) : default(DateTime);

            // Extension feststellen
            string? extension = null;
            if (fileName != null)
            {
                // Takes the text after the last dot, without the dot: "IMG_1.jpeg" gives "jpeg";
                // with no dot, LastIndexOf returns -1 and the whole name is used.
                extension = fileName.Substring(fileName.LastIndexOf(".") + 1);
            }
            else if (localPath != null)
            {
                // This fallback keeps the leading dot, e.g. ".png".
                extension = System.IO.Path.GetExtension(localPath);
            }

            //Datei einlesen
            Stream filestream = mainActivity.ContentResolver.OpenInputStream(uri);
            byte[] fileContent;

            // The whole file is buffered in memory before any rotation check.
            using (var memStream = new MemoryStream())
            {
                filestream.CopyTo(memStream);
                fileContent = memStream.ToArray();
            }

            //Bild auf Rotation prüfen
            try
            {
                // EXIF is read from the local path, not from the bytes; a null path or unreadable
                // file throws, and the empty catch keeps the bytes as read.
                using (var exif = new Android.Media.ExifInterface(localPath))
                {
                    // A missing orientation tag reads as Undefined.
                    int rotation = exif.GetAttributeInt(Android.Media.ExifInterface.TagOrientation, (int)Android.Media.Orientation.Undefined);

                    // Every value other than Normal enters this branch, including Undefined and
                    // the flip values; those get no rotation, so the image is only decoded and
                    // re-encoded.
                    if (rotation != (int)Orientation.Normal)
                    {
                        using (var bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(fileContent, 0, fileContent.Length))
                        using (var Mat = new Android.Graphics.Matrix())
                        {
                            if (rotation == (int)Orientation.Rotate90)
                            {
                                Mat.PostRotate(90);
                            }
                            else if (rotation == (int)Orientation.Rotate180)
                            {
                                Mat.PostRotate(180);
                            }
                            else if (rotation == (int)Orientation.Rotate270)
                            {
                                Mat.PostRotate(270);
                            }

                            // CreateBitmap applies the matrix and computes the new bounds, so
                            // turning a 4000x3000 image by 90 or 270 degrees yields 3000x4000.
                            using (var rotateBitmap = Android.Graphics.Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, Mat, true))
                            {
                                ByteBuffer bf = ByteBuffer.Allocate(rotateBitmap.RowBytes * rotateBitmap.Height);

                                rotateBitmap.CopyPixelsToBuffer(bf);

                                using (var memStream = new MemoryStream())
                                {
                                    // The result is PNG data whatever the input format, while Name
                                    // and Extension still come from the original file; the quality
                                    // argument has no effect on PNG.
                                    rotateBitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 0, memStream);
                                    fileContent = memStream.ToArray();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            // FileDate is the local file's last write time, or default when no path was found.
            return new MediaImportResult() { Success = true, Content = fileContent, Name = fileName, Extension = extension, FileDate = lastWriteDate };
        }
    }
}
