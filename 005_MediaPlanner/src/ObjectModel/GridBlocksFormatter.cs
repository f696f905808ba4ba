/*
 * Copies media-plan grid cells to the Windows clipboard as XML text and pastes them back into a
 * grid view. The file also holds two small holder classes and a wrapper over a plugin settings
 * node. GridBlocksBuffer is the entry point. Copy builds a GridBlocksXmlFormat around a fresh
 * CopyArea/MediaPlan document, writes one Row per cell and puts the document's InnerXml on the
 * clipboard. Paste and IsContainsSpots parse the clipboard text into a document and wrap it in a
 * GridBlocksXmlFormat. A paste is applied only when the MediaPlan id in the XML equals the target
 * plan's id, and spots are then re-created from their plan number, version and schedule
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ComponentMessageType = MediaPlanner.Utilities.ReportType;
using System.Windows.Forms;

namespace MediaPlanner.ObjectModel
{
    /// <summary>
    /// Reads and writes settings by path through a container taken from the plugin site.
    /// </summary>
    public class ExternalSettings
    {
        /// <summary>
        /// Stays null until SetIValueContainer runs, so SetValue and GetValue must be called after
        /// it.
        /// </summary>
        private Solrovan.IValueContainer container;

        public ExternalSettings()
        {
        }

        public void SetIValueContainer(Solrovan.Plugins.IPluginSitePersist sitePersist)
        {
            // Asks for the node that covers both the Global and the Component scope, combined as
            // flags.
            container = sitePersist.GetSettingsNode(Solrovan.Plugins.SettingsScope.Global | Solrovan.Plugins.SettingsScope.Component);
        }

        public void SetValue(string path, Object value)
        {
            container.SetValue(path, value);
        }

        public Object GetValue(string path)
        {
            return container.GetValue(path);
        }
    }

    /// <summary>
    /// Business entity that stores a day id, a clock id and an hour next to the id passed to the
    /// base class.
    /// </summary>
    public class GridBlockPosition: BusinessEntity
    {
        private int dayId;
        private int clockId;
        private int hour;

        public GridBlockPosition(int id):base(id)
        {
        }

        public int ClockId
        {
            get { return clockId; }
            set { clockId = value; }
        }

        public int DayId
        {
            get { return dayId; }
            set { dayId = value; }
        }

        public int Hour
        {
            get { return hour; }
            set { hour = value; }
        }
    }

    /// <summary>
    /// Pairs two cell locations: realLocation supplies the indexes written to the XML, and
    /// mappingLocation is used to fetch the block from a MediaGridView.
    /// </summary>
    public class CellLocationTwice
    {
        /// <summary>
        /// Both field initializers are replaced by the constructor arguments, which may be null.
        /// </summary>
        public storm.controls.planningGrid.CellLocation realLocation = new storm.controls.planningGrid.CellLocation();
        public storm.controls.planningGrid.CellLocation mappingLocation = new storm.controls.planningGrid.CellLocation();

        public CellLocationTwice(storm.controls.planningGrid.CellLocation realLoc, storm.controls.planningGrid.CellLocation mapLoc)
        {
           realLocation = realLoc;
           mappingLocation = mapLoc;
        }
    }

    /// <summary>
    /// Static clipboard helpers, with a private constructor so no instance is ever created.
    /// </summary>
    public class GridBlocksBuffer
    {
        private GridBlocksBuffer()
        {
        }

        /// <summary>
        /// Serialises the block at each cell's mappingLocation under that cell's realLocation
        /// indexes, then replaces the clipboard text with the whole document.
        /// </summary>
        public static void CopyCells(MediaGridView gridView, IEnumerable<CellLocationTwice> cells)
        {
            GridBlocksXmlFormat gridBlocksFormatter = new GridBlocksXmlFormat(gridView.MediaPlan.Id);
            foreach(CellLocationTwice clt in cells)
                gridBlocksFormatter.GridBlocksToXml(gridView, clt);
            Clipboard.Clear();
            Clipboard.SetText(gridBlocksFormatter.GetFormatResult().InnerXml.ToString());
        }

        /// <summary>
        /// Same as the grid-view overload, but one given block is written for every cell, filtered
        /// by the given plan and version.
        /// </summary>
        public static void CopyCells(GridBlock block, MediaPlan mediaPlan, IEnumerable<CellLocationTwice> cells, int version)
        {
            GridBlocksXmlFormat gridBlocksFormatter = new GridBlocksXmlFormat(mediaPlan.Id);
            foreach (CellLocationTwice clt in cells)
                gridBlocksFormatter.GridBlocksToXml(block, clt, mediaPlan, version);
            Clipboard.Clear();
            Clipboard.SetText(gridBlocksFormatter.GetFormatResult().InnerXml.ToString());
        }

        /// <summary>
        /// Returns quietly when the clipboard is empty or does not parse as XML, so pasting
        /// non-grid text does nothing.
        /// </summary>
        public static void PasteCells(MediaGridView gridView, storm.controls.planningGrid.CellLocation activeCell, GridBlocksXmlFormat.AppendType appendType)
        {
            String clipBoard = Clipboard.GetText();
            if (string.IsNullOrEmpty(clipBoard))
                return;
            XmlDocument xmlBlocks = new XmlDocument();
            // With a null resolver, no external resource named in the pasted text is fetched while
            // it loads.
            xmlBlocks.XmlResolver = null;
            try
            {
                xmlBlocks.LoadXml(clipBoard);
            }
            catch (XmlException)
            {
                return;
            }
            GridBlocksXmlFormat gridBlocksFormatter = new GridBlocksXmlFormat(xmlBlocks);
            gridBlocksFormatter.XmlToGridBlocks(gridView, activeCell, appendType);
        }

        /// <summary>
        /// Advertising-grid paste: same parsing steps, but the spots come from the supplied list
        /// instead of the grid's editor.
        /// </summary>
        public static void PasteCells(AdvertisingGridView gridView, MediaPlan mediaPlan, List<Phonogram> spots, storm.controls.planningGrid.CellLocation activeCell, GridBlocksXmlFormat.AppendType appendType)
        {
            String clipBoard = Clipboard.GetText();
            if (string.IsNullOrEmpty(clipBoard))
                return;
            XmlDocument xmlBlocks = new XmlDocument();
            xmlBlocks.XmlResolver = null;
            try
            {
                xmlBlocks.LoadXml(clipBoard);
            }
            catch (XmlException)
            {
                return;
            }
            GridBlocksXmlFormat gridBlocksFormatter = new GridBlocksXmlFormat(xmlBlocks);
            gridBlocksFormatter.XmlToGridBlocks(gridView, mediaPlan, spots, activeCell, appendType);
        }

        /// <summary>
        /// Reports whether the clipboard holds copied grid data whose first Row has content; it
        /// returns false instead of throwing.
        /// </summary>
        public static bool IsContainsSpots()
        {
            String clipBoard = string.Empty;
            // Unlike the paste methods, this one also catches any exception thrown while reading
            // the clipboard.
            try
            {
                clipBoard = Clipboard.GetText();
            }
            catch (Exception)
            {
                return false;
            }
            if (string.IsNullOrEmpty(clipBoard))
                return false;
            XmlDocument xmlBlocks = new XmlDocument();
            xmlBlocks.XmlResolver = null;
            try
            {
                xmlBlocks.LoadXml(clipBoard);
            }
            catch (XmlException)
            {
                return false;
            }
            GridBlocksXmlFormat gridBlocksFormatter = new GridBlocksXmlFormat(xmlBlocks);
            return gridBlocksFormatter.IsContainsSpots();
        }
    }

    /// <summary>
    /// Builds and reads the copy XML: CopyArea &gt; MediaPlan(id) &gt; Column(index) &gt;
    /// Row(index) &gt; Spot(PlanNum, DbId, version) &gt; Attribs &gt; schedule elements.
    /// </summary>
    public class GridBlocksXmlFormat
    {
        /// <summary>
        /// Append keeps the spots already in the target block; Rewrite removes that plan's spots
        /// first.
        /// </summary>
        public enum AppendType { Append, Rewrite };

        /// <summary>
        /// Starts as an empty document; the paste constructor swaps in the parsed clipboard
        /// document.
        /// </summary>
        private XmlDocument XmlBlocksFormat = new XmlDocument();
        /// <summary>
        /// Set only by the copy constructor, so it stays null on instances built for paste.
        /// </summary>
        private XmlElement MediaPlanElem;
        /// <summary>
        /// Element names indexed 0 to 5 in nesting order; the XPath strings in this class are built
        /// from them.
        /// </summary>
        private string[] Elements = new string[] { "CopyArea", "MediaPlan", "Column", "Row", "Spot", "Attribs" };

        /// <summary>
        /// Copy-side constructor: creates the CopyArea root with a single MediaPlan child that
        /// holds the plan id.
        /// </summary>
        public GridBlocksXmlFormat(int mediaPlanId)
        {
            XmlElement copyAreaElem = XmlBlocksFormat.CreateElement(Elements[0]);
            XmlBlocksFormat.AppendChild(copyAreaElem);

            MediaPlanElem = XmlBlocksFormat.CreateElement(Elements[1]);
            MediaPlanElem.Attributes.Append(CreateAttribute("id", mediaPlanId.ToString()));
            copyAreaElem.AppendChild(MediaPlanElem);
        }

        /// <summary>
        /// Paste-side constructor: only XmlToGridBlocks and IsContainsSpots are meant to run on it,
        /// since MediaPlanElem is null.
        /// </summary>
        public GridBlocksXmlFormat(XmlDocument xmlBlocks)
        {
            XmlBlocksFormat = xmlBlocks;
        }

        /// <summary>
        /// Appends one Row for the cell, holding only spots of the given plan whose reference
        /// version equals version. A Row is written even when no spot passes.
        /// </summary>
        public void GridBlocksToXml(GridBlock block, CellLocationTwice cell, MediaPlan mediaPlan, int version)
        {
            if (block == null)
                return;
                
            // Cells in the same real column share one Column element. Re-appending an existing
            // Column at the end of the method moves it to MediaPlan's last position, so column
            // order follows the order in which cells were last written.
            XmlElement ColumnElem = GetColumnByIndex(MediaPlanElem, "index", cell.realLocation.Column);
            if (ColumnElem == null)
            {
                ColumnElem = XmlBlocksFormat.CreateElement(Elements[2]);
                ColumnElem.Attributes.Append(CreateAttribute("index", cell.realLocation.Column.ToString()));
            }
            // A new Row is always created, so copying the same cell twice produces two Rows with
            // the same index.
            XmlElement RowElem = XmlBlocksFormat.CreateElement(Elements[3]);
            RowElem.Attributes.Append(CreateAttribute("index", cell.realLocation.Row.ToString()));
            foreach (ReferenceSet<Phonogram>.ReferenceItem rsi in block.Phonograms)
            {
                if (rsi == null) continue;
                Phonogram p = rsi.Value;
                if (p == null) continue;
                if (rsi.Version != version) continue;
                if (p.MediaPlan != mediaPlan) continue;

                XmlElement SpotElem = XmlBlocksFormat.CreateElement(Elements[4]);
                SpotElem.Attributes.Append(CreateAttribute("PlanNum", p.PlanNumber.ToString()));
                SpotElem.Attributes.Append(CreateAttribute("DbId", p.DDB_ID.ToString()));
                SpotElem.Attributes.Append(CreateAttribute("version", rsi.Version.ToString()));
                XmlElement AttribsElem = XmlBlocksFormat.CreateElement(Elements[5]);

                // Each parameter key of the reference becomes one schedule element; the keys are
                // read back as ScheduleId on paste.
                foreach (int j in rsi.Parameters)
                {
                    PositionAttribute pa = rsi[j];
                    XmlElement scheduleElem = XmlBlocksFormat.CreateElement("schedule");
                    // Id and PositionId are written as -1, so pasted positions carry no database
                    // ids from the source.
                    scheduleElem.Attributes.Append(CreateAttribute("Id", "-1"));
                    scheduleElem.Attributes.Append(CreateAttribute("PositionId", "-1"));
                    scheduleElem.Attributes.Append(CreateAttribute("ScheduleId", pa.ScheduleId.ToString()));
                    scheduleElem.Attributes.Append(CreateAttribute("Bonus", pa.Bonus.ToString()));
                    scheduleElem.Attributes.Append(CreateAttribute("Placement", ((int)pa.Placement).ToString()));
                    // An empty string means no value; SetSpotAttrs leaves the property unset when
                    // it reads one.
                    scheduleElem.Attributes.Append(CreateAttribute("ReleaseDate", pa.ReleaseDate != null ? pa.ReleaseDate.ToString() : ""));
                    scheduleElem.Attributes.Append(CreateAttribute("Released", pa.Released != null ? pa.Released.ToString() : ""));
                    AttribsElem.AppendChild(scheduleElem);
                }

                SpotElem.AppendChild(AttribsElem);
                RowElem.AppendChild(SpotElem);
            }
            ColumnElem.AppendChild(RowElem);
            MediaPlanElem.AppendChild(ColumnElem);
        }

        /// <summary>
        /// Looks the block up at the mapping location and writes it with the view's plan and
        /// current version.
        /// </summary>
        public void GridBlocksToXml(MediaGridView gridView, CellLocationTwice cell)
        {
            GridBlock block = gridView.GetBlock(cell.mappingLocation.Column, cell.mappingLocation.Row);
            GridBlocksToXml(block, cell, gridView.MediaPlan, gridView.CurrentVersion);
        }

        /// <summary>
        /// Pastes into an AdvertisingGridView. Column and Row nodes are laid out one after another
        /// from the active cell, and their index attributes are ignored.
        /// </summary>
        public void XmlToGridBlocks(AdvertisingGridView gridView, MediaPlan mediaPlan, List<Phonogram> spots, storm.controls.planningGrid.CellLocation activeCell, GridBlocksXmlFormat.AppendType appendType)
        {
            XmlNode xmlNode = XmlBlocksFormat.SelectSingleNode(string.Format("//{0}/{1}", Elements[0], Elements[1]));
            if (xmlNode == null) return;
            // A missing id comes back from GetAttributeValue as an empty string, which
            // Convert.ToInt32 rejects with a FormatException.
            int mPlanId = Convert.ToInt32(GetAttributeValue(xmlNode, "id"));
            if (mediaPlan.Id != mPlanId) return;

            int actRowInd = activeCell.Row;
            int actColInd = activeCell.Column;

            // Columns past the last grid column stop the paste. Rows past the last grid row stop
            // only the current column.
            foreach (XmlNode colNode in xmlNode.ChildNodes)
            {
                if (colNode == null) continue;
                if (actColInd >= gridView.ColumnsCount) break;
                foreach (XmlNode rowNode in colNode.ChildNodes)
                {
                    if (rowNode == null) continue;
                    if (actRowInd >= gridView.RowsCount) break;
                    GridBlock destBlock = gridView.GetBlock(actColInd, actRowInd);
                    // This continue skips the increment below, so the next Row is placed in the
                    // same grid row.
                    if (destBlock == null) continue;
                    if (CanAppendSpotsToGrid(gridView, actRowInd, actColInd, rowNode))
                    {
                        if (appendType == GridBlocksXmlFormat.AppendType.Rewrite)
                        {
                            // References are collected before removal so the block's set is not
                            // changed while it is being enumerated.
                            List<ReferenceSet<Phonogram>.ReferenceItem> removeList = new List<ReferenceSet<Phonogram>.ReferenceItem>();
                            foreach (ReferenceSet<Phonogram>.ReferenceItem rsi in destBlock.Phonograms)
                            {
                                if (rsi.Value.MediaPlan != mediaPlan)
                                    continue;
                                removeList.Add(rsi);
                            }
                            gridView.RemoveSpots(destBlock, removeList);
                        }
                        AppendSpotsToGrid(gridView, mediaPlan, spots, destBlock, rowNode);
                    }
                    actRowInd++;
                }
                actColInd++;
                // Each new column starts again at the active row.
                actRowInd = activeCell.Row;
            }
        }

        /// <summary>
        /// Rebuilds PositionAttribute entries from the schedule elements under the spot's first
        /// child, which the copy side always writes as Attribs.
        /// </summary>
        private void SetSpotAttrs(XmlNode spot, ReferenceSet<Phonogram>.ReferenceItem phonogramRef, int spotVersion)
        {
            XmlNode attribsNode = spot.ChildNodes[0];
            foreach (XmlNode scheduleNode in attribsNode.ChildNodes)
            {
                int key = Convert.ToInt32(GetAttributeValue(scheduleNode, "ScheduleId"));
                PositionAttribute position = new PositionAttribute();
                position.Id = Convert.ToInt32(GetAttributeValue(scheduleNode, "Id"));
                position.PositionId = Convert.ToInt32(GetAttributeValue(scheduleNode, "PositionId"));
                position.ScheduleId = Convert.ToInt32(GetAttributeValue(scheduleNode, "ScheduleId"));
                // Bonus is read back from the bool text the copy side wrote, such as "True".
                position.Bonus = Convert.ToBoolean(GetAttributeValue(scheduleNode, "Bonus"));
                position.Placement = (TrailerPlacementMethod)Convert.ToInt32(GetAttributeValue(scheduleNode, "Placement"));
                string releaseDate = GetAttributeValue(scheduleNode, "ReleaseDate");
                string released = GetAttributeValue(scheduleNode, "Released");
                if (!string.IsNullOrEmpty(releaseDate))
                    position.ReleaseDate = Convert.ToDateTime(releaseDate);
                if (!string.IsNullOrEmpty(released))
                    position.Released = Convert.ToBoolean(released);
                // Version is set only inside the loop, so a spot with no schedule elements keeps
                // the reference's initial version.
                phonogramRef.Version = spotVersion;
                phonogramRef.AddParam(key, position);
            }
        }

        /// <summary>
        /// Pastes into a MediaGridView. Gaps between copied column and row indexes are kept by
        /// counting only visible cells, and everything runs in one batch.
        /// </summary>
        public void XmlToGridBlocks(MediaGridView gridView, storm.controls.planningGrid.CellLocation activeCell, AppendType appendType)
        {
            XmlNode xmlNode = XmlBlocksFormat.SelectSingleNode(string.Format("//{0}/{1}", Elements[0], Elements[1]));
            if (xmlNode == null) return;
            int mPlanId = Convert.ToInt32(GetAttributeValue(xmlNode, "id"));
            if (gridView.MediaPlan.Id != mPlanId) return;

            int actRowInd = activeCell.Row;
            int actColInd = activeCell.Column;

            // Widens the period when the copy would run past the last column. Example: active
            // column 5, four Column nodes, seven grid columns gives 9, so End moves forward by 2
            // days.
            int columnsCount = actColInd + xmlNode.ChildNodes.Count;
            if (columnsCount > gridView.ColumnsCount)
            {
                DateTime date = gridView.End.AddDays(columnsCount - gridView.ColumnsCount);
                gridView.SetPeriod(gridView.Begin, date, false);
            }

            // Index of the previous Column, of the previous Row and of the very first Row read; -1
            // means not yet seen.
            int oldColInd = -1;
            int oldRowInd = -1;
            int oldFirstRowInd = -1;
            gridView.BeginBatchModifications();
            for (int ci = 0; ci < xmlNode.ChildNodes.Count; ++ci)
            {
                XmlNode colNode = xmlNode.ChildNodes[ci];
                if (colNode == null) continue;

                // Despite its name, here the variable holds the Column's index; the gap to the
                // previous Column gives how many visible columns to step over.
                int newRowInd = Convert.ToInt32(colNode.Attributes["index"].Value);
                int dif = (oldColInd != -1) ? newRowInd - oldColInd : 0;
                oldColInd = newRowInd;

                // Example: copied columns 3 then 5 give dif 2. Starting from the previous paste
                // column, it moves right until two visible columns have been passed; hidden
                // columns are stepped over without counting.
                while (dif > 0 && actColInd < gridView.ColumnsCount)
                {
                    if (gridView.IsVisible(actRowInd, actColInd))
                        dif--;
                    actColInd++;
                }
                // Lands on the next visible column, or runs off the grid, which ends the paste.
                while (!gridView.IsVisible(actRowInd, actColInd) && actColInd < gridView.ColumnsCount)
                    actColInd++;
                if (actColInd >= gridView.ColumnsCount)
                    break;
                
                for(int ri = 0; ri < colNode.ChildNodes.Count; ++ri)
                {
                    XmlNode rowNode = colNode.ChildNodes[ri];
                    if (rowNode == null) continue;

                    newRowInd = Convert.ToInt32(rowNode.Attributes["index"].Value);
                    // The second assignment overrides the first once a first Row is known. The
                    // offset is therefore always taken from the first Row of the whole copy, and
                    // it applies from the active row because actRowInd is reset after every Row.
                    int deltaHeight = (oldRowInd != -1) ? newRowInd - oldRowInd : 0;
                    deltaHeight = (oldFirstRowInd != -1) ? newRowInd - oldFirstRowInd : deltaHeight;
                    oldRowInd = newRowInd;
                    if (oldFirstRowInd == -1)
                        oldFirstRowInd = newRowInd;

                    // A negative offset walks upward; this happens when a later column's Row index
                    // is below the first Row's.
                    bool plus = deltaHeight < 0 ? false : true;

                    // Example: first Row index 10, current Row 13 gives deltaHeight 3, so three
                    // visible rows below the active row are counted off. Hidden rows are passed
                    // over without counting.
                    while (deltaHeight != 0 && actRowInd >= 0 && actRowInd < gridView.RowsCount)
                    {
                        if (gridView.IsVisible(actRowInd, actColInd))
                        {
                            actRowInd = plus ? actRowInd + 1 : actRowInd - 1;
                            deltaHeight = plus ? deltaHeight - 1 : deltaHeight + 1;
                        }
                        else
                            actRowInd = plus ? actRowInd + 1 : actRowInd - 1;
                    }
                    // Keeps moving in the same direction until a visible row is reached.
                    while (!gridView.IsVisible(actRowInd, actColInd) && actRowInd >= 0 && actRowInd < gridView.RowsCount)
                            actRowInd = plus ? actRowInd + 1 : actRowInd - 1;
                    
                    if (actRowInd >= gridView.RowsCount)
                        break;

                    // Nothing is pasted when the grid disallows adding or the block is closed or
                    // would overflow. In Rewrite mode the cell's trailers are cleared just before
                    // the append.
                    if (gridView.AllowAdd && CanAppendSpotsToGrid(gridView, actRowInd, actColInd, rowNode))
                    {
                        if (appendType == GridBlocksXmlFormat.AppendType.Rewrite)
                            gridView.RemoveTrailers(actRowInd, actColInd);
                        AppendSpotsToGrid(gridView, actRowInd, actColInd, rowNode);
                    }
                    actRowInd = activeCell.Row;
                }
                // Resets the per-column row trackers; oldFirstRowInd is kept across columns.
                oldRowInd = -1;
                actRowInd = activeCell.Row;
            }
            // Ends the batch started above and redraws once after all cells are written.
            gridView.EndBatchModifications();
            gridView.RefreshAll();
        }

        /// <summary>
        /// Adds one new reference per Spot node whose plan number is found in spots. Only spots
        /// with version 1 are taken.
        /// </summary>
        private void AppendSpotsToGrid(AdvertisingGridView gridView, MediaPlan mediaPlan, List<Phonogram> spots, GridBlock block, XmlNode row)
        {
            if (block == null)
                return;

            foreach (XmlNode spotNode in row.ChildNodes)
            {
                short planNumber = Convert.ToInt16(GetAttributeValue(spotNode, "PlanNum"));
                ReferenceSet<Phonogram>.ReferenceItem phonogramRef = block.Phonograms.FindReference(phog => phog.Value.MediaPlan == mediaPlan && phog.Value.PlanNumber == planNumber);
                int spotVersion = 0;
                // A missing or non-numeric version attribute leaves spotVersion at 0.
                try { spotVersion = Convert.ToInt32(GetAttributeValue(spotNode, "version")); }
                catch { }
                if (spotVersion != 1)
                    continue;
                if ((short)mediaPlan.Status >= (short)MediaPlanStatus.Contract && spotVersion == 0)
                    continue;
                Phonogram spot = spots.Find(ph => ph.PlanNumber == planNumber);
                if (spot == null)
                    continue;
                // A new reference numbered by the block's set is always added, even if one for
                // this plan number already exists; Rewrite mode is what clears the old ones.
                phonogramRef = new ReferenceSet<Phonogram>.ReferenceItem(spot, block.Id, block.Phonograms.GetNewNumber());
                block.Phonograms.Add(phonogramRef);
                SetSpotAttrs(spotNode, phonogramRef, spotVersion);
            }
        }

        /// <summary>
        /// Checks whether a Row may be pasted into the target cell. A closed day or a known spot
        /// that may not go into an overflow block sends a component message and returns false.
        /// </summary>
        private bool CanAppendSpotsToGrid(IGridView gridView, int rowIndex, int columnIndex, XmlNode row)
        {
            GridBlock block = gridView.GetBlock(columnIndex, rowIndex);
            if (block == null)
                return false;
            if (gridView.IsDayClosed(block))
            {
                gridView.MediaGrid.Component.SendMessage(ComponentMessageType.CannotPerformAction, string.Format("Can`t add spot to grid, because block is closed"));
                return false;
            }

            // Plan numbers that the view cannot resolve to a phonogram are not checked here and do
            // not block the paste.
            foreach (XmlNode spotNode in row.ChildNodes)
            {
                short planNumber = Convert.ToInt16(GetAttributeValue(spotNode, "PlanNum"));
                Phonogram spot = gridView.GetPhonogram(planNumber);

                if (spot != null && !gridView.AllowAddToOverflowBlock(block, spot))
                {
                    gridView.MediaGrid.Component.SendMessage(ComponentMessageType.CannotPerformAction, string.Format("Can`t add spot to grid, because spot adding to overflow block {0}", block.DateTime.ToString()));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// MediaGridView append: takes spots whose version equals the view's current version and
        /// resolves them through the plan editor.
        /// </summary>
        private void AppendSpotsToGrid(MediaGridView gridView, int rowIndex, int columnIndex, XmlNode row)
        {
            GridBlock block = gridView.GetBlock(columnIndex, rowIndex);
            if (block == null)
                return;
            foreach (XmlNode spotNode in row.ChildNodes)
            {
                short planNumber = Convert.ToInt16(GetAttributeValue(spotNode, "PlanNum"));
                ReferenceSet<Phonogram>.ReferenceItem phonogramRef = block.Phonograms.FindReference(phog => phog.Value.MediaPlan == gridView.MediaPlan && phog.Value.PlanNumber == planNumber);
                int spotVersion = 0;
                try { spotVersion = Convert.ToInt32(GetAttributeValue(spotNode, "version")); }
                catch { }
                // Spots copied under another version are skipped, so copying and pasting must
                // happen under the same current version.
                if (gridView.CurrentVersion != spotVersion)
                    continue;
                // Once the plan's status is Contract or later, by its numeric order, spots with
                // version 0 are not pasted.
                if ((short)gridView.MediaPlan.Status >= (short)MediaPlanStatus.Contract && spotVersion == 0)
                    continue;
                Phonogram spot = gridView.MediaPlanEditor.GetPhonogram(planNumber);
                if (spot == null)
                    continue;
                phonogramRef = new ReferenceSet<Phonogram>.ReferenceItem(spot, block.Id, block.Phonograms.GetNewNumber());
                block.Phonograms.Add(phonogramRef);
                SetSpotAttrs(spotNode, phonogramRef, spotVersion);
            }

            // The block is handed back to the view even when no spot was added.
            gridView.AddBlock(rowIndex, columnIndex, block);
        }

        public XmlDocument GetFormatResult()
        {
            return XmlBlocksFormat;
        }

        /// <summary>
        /// Finds the child of elem whose attribute equals the index as text, such as "3" for 3, or
        /// returns null.
        /// </summary>
        private XmlElement GetColumnByIndex(XmlElement elem, string attrName, int index)
        {
            // Guard for paste-side instances, where no MediaPlan element was created.
            if (MediaPlanElem == null)
                return null;
            foreach (XmlNode node in elem.ChildNodes)
            {
                if (node == null || node.Attributes.Count == 0)
                    continue;
                XmlAttribute attr = node.Attributes[attrName];
                if (attr != null && attr.Value == index.ToString())
                {
                    return (XmlElement)node;
                }
            }
            return null;
        }

        /// <summary>
        /// The attribute is created by this document because an XmlAttribute can only be appended
        /// to elements of the document that created it.
        /// </summary>
        private XmlAttribute CreateAttribute(string attrName, string value)
        {
            XmlAttribute attr = XmlBlocksFormat.CreateAttribute(attrName);
            attr.Value = value;
            return attr;
        }

        /// <summary>
        /// Returns an empty string when the node has no attribute collection or lacks the
        /// attribute.
        /// </summary>
        private string GetAttributeValue(XmlNode node, string attrName)
        {
            try { return node.Attributes[attrName].Value; }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Maps placement names to TrailerPlacementMethod; an unknown name falls back to
        /// ClockBound.
        /// </summary>
        private TrailerPlacementMethod GetPlacement(string objectName)
        {
            switch (objectName)
            { 
                case "ClockBound":
                    return TrailerPlacementMethod.ClockBound; 
                case "Unbound":
                    return TrailerPlacementMethod.Unbound; 
                case "FirstInBlock":
                    return TrailerPlacementMethod.FirstInBlock; 
                case "SecondInBlock":
                    return TrailerPlacementMethod.SecondInBlock; 
                case "ThirdInBlock":
                    return TrailerPlacementMethod.ThirdInBlock; 
                case "LastInBlock":
                    return TrailerPlacementMethod.LastInBlock;
            }
            return TrailerPlacementMethod.ClockBound;
        }

        /// <summary>
        /// True only when the first Row in document order has inner content; a copy whose first Row
        /// is empty reports false.
        /// </summary>
        public bool IsContainsSpots()
        {
            XmlNode xmlNode = XmlBlocksFormat.SelectSingleNode(string.Format("//{0}/{1}/{2}/{3}", Elements[0], Elements[1], Elements[2], Elements[3]));
            if (xmlNode == null) 
                return false;
            return !string.IsNullOrEmpty(xmlNode.InnerXml);
        }
    }
}
