/*
 * Declares a callback for an updated grid block and the internal grid view contract. The contract
 * covers block lookup by coordinates, phonogram lookup by number, overflow and closed-day checks,
 * and the total duration of a set of phonograms.
 */
using System.Collections.Generic;
using MediaPlanner.ObjectModel;
using MediaPlanner.ObjectModel.GridCells;

namespace MediaPlanner
{
    public delegate void GridBlockUpdate(GridBlock block);

    internal interface IGridView
    {
        MediaGrid MediaGrid { get; }

        int CurrentVersion { get; set; }

        GridBlock GetBlock(int x, int y);

        Phonogram GetPhonogram(int number);

        bool AllowAddToOverflowBlock(GridBlock block, Phonogram spot);

        bool IsDayClosed(GridBlock block);

        int GetPhonogramsDuration(IEnumerable<Phonogram> phonograms, bool checkForTariffication);
    }
}
