using System;

namespace MediaPlanner.ObjectModel
{
    /// <summary>
    /// Доступный для перенесения содержимого рекламного расписания формат
    /// </summary>
    public enum ApplicationTypes { iexplorer, excel, word }

    /// <summary>
    /// Доступные для плановика действия над объектом при двойном щелчке в ячейке рекламного расписания
    /// </summary>
    public enum DoubleClickActions
    {
        /// <summary>
        /// Отсутствует действие
        /// </summary>
        NoneAction,

        /// <summary>
        /// Пустить фонограмму
        /// </summary>
        SpotPlayAction,

        /// <summary>
        /// Свойства фонограммы
        /// </summary>
        SpotPropertyAction,

        /// <summary>
        /// Добавить этот спот
        /// </summary>
        AddSpotAction,

        /// <summary>
        /// Открыть план в отдельном окне
        /// </summary>
        OpenMediaplanAction
    }

    /// <summary>
    /// Вид применяемой на данном этапе скидки в случае целовой, скрытой или коммерческой скидки
    /// </summary>
    public enum DiscountApplyType
    {
        /// <summary>
        /// Скидка
        /// </summary>
        Discount,

        /// <summary>
        /// Наценка
        /// </summary>
        Margin,

        /// <summary>
        /// Lowers the price, as Discount does.
        /// </summary>
        ToPlus = Discount,

        /// <summary>
        /// Отсутствует
        /// </summary>
        None
    }

    /// <summary>
    /// Графы горизонтальной части расписания
    /// </summary>
    public enum HorizontalGridColumn
    {  
        /// <summary>
        /// None marks that no column is chosen.
        /// </summary>
        None,
        TimeColumn,
        TypeColumn,
        DurationColumn,
        FreeTimeColumn
    }

    /// <summary>
    /// Графы вертикальной части расписания
    /// </summary>
    public enum VerticalGridColumn
    {
        None,
        FreeTimeColumn,
        OccupationTimeColumn
    }

    /// <summary>
    /// Статус медиаплана
    /// </summary>
    public enum MediaPlanStatus : short
    {
        /// <summary>
        /// Values start at 1 and are typed as short, so storage keeps these numbers.
        /// </summary>
        None = 1,
        Agreed = 2,
        Reserved = 3,
        Approved = 4,
        ToAir = 5,
        Blocked = 6,
        Closed = 7,

        /// <summary>
        /// Other names of the statuses. From Reserved (3) on, a plan has its traffic-manager version
        /// of the grid.
        /// </summary>
        NONE = None, AGREED = Agreed, RESERVED = Reserved, APPROVED = Approved, ON_AIR = ToAir,
        BLOCKED = Blocked, CLOSED = Closed, Planning = None, Issued = Closed, Preliminary = Agreed,
        OnApproval = Reserved, Confirmed = Reserved, Contract = Reserved, Copyrigthed = Reserved,
        Checked = Reserved, HaveAccount = Reserved
    }

    /// <summary>
    /// Тип блока расписания (битовые флаги)
    /// </summary>
    [FlagsAttribute]
    public enum GridBlockType
    {
        //bit 1
        Advertisement = 1,
        //bit2
        News = 2,
        //bit3
        Show = 4,
        //bit5
        Music = 16,
        //bit31 - undefined
        Undefined = 1073741824
    }

    /// <summary>
    /// Способ оплаты
    /// </summary>
    public enum PaymentWay : short
    {
        /// <summary>
        /// Stored as short; the numbers are fixed and also pick the default colors in Utils.
        /// </summary>
        Barter = 0,
        Promo = 1,
        Agency = 2,
        DirectSale = 3,
        RegionalSale = 4
    }

    /// <summary>
    /// Виды отчётов
    /// </summary>
    public enum ReportTypes
    {
        /// <summary>
        /// Numbers are fixed explicitly; keep them unchanged when adding report kinds.
        /// </summary>
        AirCertificate = 0,
        RequestOnAccount = 1,
        CovenanteeBalance = 2,
        Technical = 3,
        MediaPlan = 4,
        Schedule = 5,
        OrdersForPeriod = 6,
        PlaylistForPeriod = 7,
        PlaceForPeriod = 8,
        CustomReport = 9,
        PlaceReport = PlaceForPeriod
    }

    /// <summary>
    /// Numbered from zero in the order the operations are performed.
    /// </summary>
    public enum CommitedOperations { None = -1, FirstOperation = 0, SecondOperation = 1, ThirdOperation = 2, FourthOperation = 3 };

    /// <summary>
    /// Normal, DefaultSpot, SimpleTrailer, RegularSpot and CommonSpot name the ordinary spot.
    /// </summary>
    public enum SpotType { ShowSpot = 0, SponsoringSpot = 1, DirectInclusionSpot = 2, CustomSpot = 3,
        Normal = ShowSpot, DefaultSpot = ShowSpot, SimpleTrailer = ShowSpot, RegularSpot = ShowSpot, CommonSpot = ShowSpot,
        LongSpot = CustomSpot }

    /// <summary>
    /// Комбинирование скидок
    /// </summary>
    public enum DiscountCombinationType { Addition, Multiplication }

    /// <summary>
    /// Whether an option belongs to one user or is shared.
    /// </summary>
    public enum OptionType { Local, Common, OnlyPeriod = Local }

    /// <summary>
    /// Доступные для поздачи события синхронизации, отдаваемые как для пользовательской, так и общих опций
    /// </summary>
    public enum SyncEventType
    {
        /// <summary>
        /// No sync event.
        /// </summary>
        None,

        /// <summary>
        /// Падение синхронизации по той причине, что пользователь обладает контрагентским каналом отправки/получения сообщений
        /// </summary>
        ContractorSync
    }

    /// <summary>
    /// Варианты размещения фонограмм с атрибутами между одиночными не стыкуемыми фонограммами
    /// </summary>
    public enum SeveralSpotsInBlockState
    {
        /// <summary>
        /// Запрет на помещение одиночных спотов с атрибутами
        /// </summary>
        Disallow, 

        /// <summary>
        /// Разрешить размещение, но с конфликтом
        /// </summary>
        AllowWithConflict, 

        /// <summary>
        /// Разрешить размещение, но без конфликта (в данной проверке конфликт отображается)
        /// </summary>
        AllowWithoutConflict,

        Forbid = Disallow
    }

    /// <summary>
    /// Назначение спеццены
    /// </summary>
    public enum SpecialDiscounts {
        /// <summary>
        /// The values are not in placement order: second and third place are 6 and 7, last place is
        /// 8.
        /// </summary>
        FreePlace = 1,
        FirstPlace = 2,
        LastPlace = 8,
        SecondPlace = 6,
        ThirdPlace = 7,
        DiscountForVolume = 3,
        SeasonDiscount = 4
    }

    public enum WeekType { 
        /// <summary>Любая неделя</summary>
        AnyWeek,
        /// <summary>1-я неделя</summary>
        Week1,
        /// <summary>2-я неделя</summary>
        Week2,
        /// <summary>3-я неделя</summary>
        Week3,
        /// <summary>4-я неделя</summary>
        Week4,
        /// <summary>5-я неделя</summary>
        Week5,
        /// <summary>Не четная неделя</summary>
        NotEvenWeek,
        /// <summary>Четная неделя</summary>
        EvenWeek,
        None = AnyWeek, Even = EvenWeek, Odd = NotEvenWeek
    };

    public enum AccountEditType { Manual, Auto }

    /// <summary>
    /// Варианты выделения место под трейлер
    /// </summary>
    public enum TrailerPlacementMethod : int { 
        /// <summary>
        /// Привязанный трейлер
        /// </summary>
        ClockBound, 
        /// <summary>
        /// Свободный трейлер
        /// </summary>
        Unbound,
        /// <summary>
        /// Первый в блоке
        /// </summary>
        FirstInBlock,
        /// <summary>
        /// Второй в блоке
        /// </summary>
        SecondInBlock,  
        /// <summary>
        /// Третий в блоке
        /// </summary>
        ThirdInBlock, 
        /// <summary>
        /// Последний в блоке
        /// </summary>
        LastInBlock,
        /// <summary>
        /// Место зависит от частоты выхода: the free placement
        /// </summary>
        DependOnFrequency = Unbound };

    /// <summary>
    /// Тип медиаплана
    /// </summary>
    public enum MediaPlanType : int {
        /// <summary>
        /// Локальный медиаплан
        /// </summary>
        Local = 0,
        /// <summary>
        /// Составной медиаплан
        /// </summary>
        MultiLocal = 1,
        /// <summary>
        /// Other names: plans of one schedule are Local, plans over several schedules (federal,
        /// independent, open) MultiLocal. No plan is Undefined.
        /// </summary>
        ONAIR = Local, Short = Local, Networks = Local, Daily = Local, Main = Local, Actual = Local,
        Tarif = Local, LocalClient = Local, Federal = MultiLocal, Independent = MultiLocal, Open = MultiLocal,
        Undefined = -1 }
}

namespace MediaPlanner.ObjectModel.GridCells
{
    /// <summary>
    /// Состояние ячейки
    /// </summary>
    public enum CellState
    {
        /// <summary>
        /// Disabled is zero, so a default CellState value is disabled.
        /// </summary>
        Disabled = 0,
        Empty = 1,
        Undefined = Disabled, Unused = Disabled, Locked = Disabled
    }
}
