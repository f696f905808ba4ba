/*
 * Declares read-only contracts for a media plan (its tariff scale, blocks, phonograms and used
 * discounts) and for a phonogram item that exposes its data as named parameters. It also declares
 * an editor that finds phonograms by number and gives the cost of a grid block.
 */
using MediaPlanner.ObjectModel;
using MediaPlanner.ObjectModel.GridCells;
using System.Collections.Generic;

namespace MediaPlanner.ObjectModel
{
    public interface IMediaPlan
    {
        TariffScale TariffScale
        {
            get;
        }

        IEnumerable<MediaPlanBlock> Blocks
        {
            get;
        }

        IEnumerable<Phonogram> Phonograms
        {
            get;
        }

        IEnumerable<UsedDiscount> UsedDiscounts
        {
            get;
        }
    }

    public interface IPhonogramItem
    {
        Dictionary<string, object> GetParameters();
    }
}

namespace MediaPlanner
{
    /// <summary>
    /// Интерфейс редактора расписания, для размещения на форме для скроллирования
    /// </summary>
    public interface IMediaPlanEditor
    {
        Phonogram GetPhonogram(int number);

        decimal GetBlockCost(GridBlock block);
    }
}
