/*
 * Flags spots whose audio files are absent. StartCheck scans a spot list on a low-priority
 * background thread. It then switches to the grid's UI thread, replaces the shared missing set and
 * invalidates the grid. The RowPrePaint handler then colours each bound row red when its Phonogram
 * is in that set. Each StartCheck stops any earlier scan first, and Dispose stops the scan and
 * unhooks the paint handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner
{
    /// <summary>
    /// Checks on a background thread that the audio files of a spot list exist (the rule of
    /// AdvertisingGridContentChecker), then paints the grid rows of spots whose file is missing.
    /// The grid's rows are bound to Phonogram objects.
    /// </summary>
    public class ContentChecker : IDisposable
    {
        private readonly DataGridView grid;
        /// <summary>
        /// Written only on the UI thread inside BeginInvoke but read through ConflictExists, so
        /// every access takes a lock on the set itself.
        /// </summary>
        private readonly HashSet<Phonogram> missing = new HashSet<Phonogram>();
        private Thread checkThread;

        public ContentChecker(DataGridView grid)
        {
            this.grid = grid;
            grid.RowPrePaint += OnRowPrePaint;
        }

        /// <summary>
        /// True as soon as one inner item is an ExternalPhonogram, not a TextPhonogram, with empty
        /// Text and no file at its trimmed FileName. A null FileName tests the empty path, which
        /// File.Exists reports as absent, so such an item counts as missing.
        /// </summary>
        public static bool FileMissing(Phonogram phonogram)
        {
            foreach (IPhonogramItem item in phonogram.InnerPhonograms.Items)
            {
                var external = item as ExternalPhonogram;
                if (external != null && string.IsNullOrEmpty(external.Text) && !(external is TextPhonogram)
                    && !File.Exists(external.FileName != null ? external.FileName.Trim() : string.Empty))
                    return true;
            }
            return false;
        }

        public void StartCheck(List<Phonogram> phonograms)
        {
            Abort();
            checkThread = new Thread(() =>
            {
                var found = new HashSet<Phonogram>();
                foreach (var phonogram in phonograms)
                    if (phonogram != null && FileMissing(phonogram)) found.Add(phonogram);
                // BeginInvoke needs a live window handle, so results are dropped when the grid is
                // gone or not yet created.
                if (grid.IsDisposed || !grid.IsHandleCreated) return;
                grid.BeginInvoke((MethodInvoker)delegate
                {
                    // Clearing before the union replaces the whole result, so spots fixed since
                    // the last check stop being flagged.
                    lock (missing) { missing.Clear(); missing.UnionWith(found); }
                    grid.Invalidate();
                });
            });
            checkThread.IsBackground = true;
            checkThread.Priority = ThreadPriority.Lowest;
            checkThread.Name = "ContentCheckerThread";
            checkThread.Start();
        }

        public bool ConflictExists(Phonogram phonogram)
        {
            lock (missing) return missing.Contains(phonogram);
        }

        private void OnRowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= grid.Rows.Count) return;
            var phonogram = grid.Rows[e.RowIndex].DataBoundItem as Phonogram;
            // Color.Empty restores the default colour, so a reused row style does not stay red
            // after its file appears.
            grid.Rows[e.RowIndex].DefaultCellStyle.ForeColor = phonogram != null && ConflictExists(phonogram) ? Color.Red : Color.Empty;
        }

        private void Abort()
        {
            if (checkThread != null && checkThread.IsAlive) checkThread.Abort();
            checkThread = null;
        }

        public void Dispose()
        {
            Abort();
            grid.RowPrePaint -= OnRowPrePaint;
        }
    }
}
