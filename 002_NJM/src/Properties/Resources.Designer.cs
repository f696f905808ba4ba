namespace NJM.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ресурсов .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NJM.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таймер обратного отсчета включен.
        /// </summary>
        public static string BackTimerEnabled {
            get {
                return ResourceManager.GetString("BackTimerEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Размер шрифта.
        /// </summary>
        public static string BackTimerFontSize {
            get {
                return ResourceManager.GetString("BackTimerFontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В последние, с.
        /// </summary>
        public static string BackTimerLastSeconds {
            get {
                return ResourceManager.GetString("BackTimerLastSeconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимальное значение.
        /// </summary>
        public static string BackTimerMaxValue {
            get {
                return ResourceManager.GetString("BackTimerMaxValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Баланс, дБ/с.
        /// </summary>
        public static string BalanceDbSec {
            get {
                return ResourceManager.GetString("BalanceDbSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фон.
        /// </summary>
        public static string ButtonBackColor {
            get {
                return ResourceManager.GetString("ButtonBackColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр геометрической фигуры.
        /// </summary>
        public static string ButtonFigureParameter {
            get {
                return ResourceManager.GetString("ButtonFigureParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип геометрической фигуры.
        /// </summary>
        public static string ButtonFigureType {
            get {
                return ResourceManager.GetString("ButtonFigureType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота кнопки(авт/px/cl/%).
        /// </summary>
        public static string ButtonHeight {
            get {
                return ResourceManager.GetString("ButtonHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод по горизонтали.
        /// </summary>
        public static string ButtonHorizontalTextAlignment {
            get {
                return ResourceManager.GetString("ButtonHorizontalTextAlignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь к растровой иконке.
        /// </summary>
        public static string ButtonIconPath {
            get {
                return ResourceManager.GetString("ButtonIconPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим масштабирования.
        /// </summary>
        public static string ButtonIconStretch {
            get {
                return ResourceManager.GetString("ButtonIconStretch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Позиция X (px/cl/%).
        /// </summary>
        public static string ButtonLocationX {
            get {
                return ResourceManager.GetString("ButtonLocationX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Позиция Y (px/cl/%).
        /// </summary>
        public static string ButtonLocationY {
            get {
                return ResourceManager.GetString("ButtonLocationY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Воспроизведение в цикле.
        /// </summary>
        public static string ButtonLoop {
            get {
                return ResourceManager.GetString("ButtonLoop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Условие запуска воспроизведения.
        /// </summary>
        public static string ButtonStartType {
            get {
                return ResourceManager.GetString("ButtonStartType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По любой доле такта.
        /// </summary>
        public static string ButtonStartTypeAnyBeat {
            get {
                return ResourceManager.GetString("ButtonStartTypeAnyBeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По любой доле или полу-доле такта.
        /// </summary>
        public static string ButtonStartTypeAnyBeatOrHalfBeat {
            get {
                return ResourceManager.GetString("ButtonStartTypeAnyBeatOrHalfBeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По любой полу-доле такта.
        /// </summary>
        public static string ButtonStartTypeAnyHalfBeat {
            get {
                return ResourceManager.GetString("ButtonStartTypeAnyHalfBeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По таймингу предыдущего воспроизведения.
        /// </summary>
        public static string ButtonStartTypeByPrev {
            get {
                return ResourceManager.GetString("ButtonStartTypeByPrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строго на первую треть такта.
        /// </summary>
        public static string ButtonStartTypeFirstBeat {
            get {
                return ResourceManager.GetString("ButtonStartTypeFirstBeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На первую треть или полу-такта.
        /// </summary>
        public static string ButtonStartTypeFirstBeatOrHalfBeat {
            get {
                return ResourceManager.GetString("ButtonStartTypeFirstBeatOrHalfBeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строго на первую полу-треть такта.
        /// </summary>
        public static string ButtonStartTypeFirstHalfBeat {
            get {
                return ResourceManager.GetString("ButtonStartTypeFirstHalfBeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сразу.
        /// </summary>
        public static string ButtonStartTypeImmediatelly {
            get {
                return ResourceManager.GetString("ButtonStartTypeImmediatelly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Растягивание по времени.
        /// </summary>
        public static string ButtonTimeStretch {
            get {
                return ResourceManager.GetString("ButtonTimeStretch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип кнопки.
        /// </summary>
        public static string ButtonType {
            get {
                return ResourceManager.GetString("ButtonType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод по вертикали.
        /// </summary>
        public static string ButtonVerticalTextAlignment {
            get {
                return ResourceManager.GetString("ButtonVerticalTextAlignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина кнопки (авт/px/cl/%).
        /// </summary>
        public static string ButtonWidth {
            get {
                return ResourceManager.GetString("ButtonWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длительность грейда, мс.
        /// </summary>
        public static string FadeOutMs {
            get {
                return ResourceManager.GetString("FadeOutMs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длительность предыдущего грейда, мс.
        /// </summary>
        public static string FadeOutNextMs {
            get {
                return ResourceManager.GetString("FadeOutNextMs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Треугольник with chopped посередине вершинами вниз.
        /// </summary>
        public static string Figures_ArrowBottom {
            get {
                return ResourceManager.GetString("Figures_ArrowBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Треугольник with chopped посередине вершинами влево.
        /// </summary>
        public static string Figures_ArrowLeft {
            get {
                return ResourceManager.GetString("Figures_ArrowLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Треугольник with chopped посередине вершинами вправо.
        /// </summary>
        public static string Figures_ArrowRight {
            get {
                return ResourceManager.GetString("Figures_ArrowRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Треугольник with chopped посередине вершинами вверх.
        /// </summary>
        public static string Figures_ArrowTop {
            get {
                return ResourceManager.GetString("Figures_ArrowTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Квадрат.
        /// </summary>
        public static string Figures_Rectangle {
            get {
                return ResourceManager.GetString("Figures_Rectangle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Трапеция с меньшей стороной слева.
        /// </summary>
        public static string Figures_TrapeciaLeft {
            get {
                return ResourceManager.GetString("Figures_TrapeciaLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Трапеция с меньшей стороной справа.
        /// </summary>
        public static string Figures_TrapeciaRight {
            get {
                return ResourceManager.GetString("Figures_TrapeciaRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Треугольник with chopped слева вершинами вниз.
        /// </summary>
        public static string Figures_TriangleLeft {
            get {
                return ResourceManager.GetString("Figures_TriangleLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Треугольник with chopped справа вершинами вниз.
        /// </summary>
        public static string Figures_TriangleRight {
            get {
                return ResourceManager.GetString("Figures_TriangleRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полужирный.
        /// </summary>
        public static string FontBold {
            get {
                return ResourceManager.GetString("FontBold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Гарнитура.
        /// </summary>
        public static string FontFamily {
            get {
                return ResourceManager.GetString("FontFamily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Курсив.
        /// </summary>
        public static string FontItalic {
            get {
                return ResourceManager.GetString("FontItalic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Размер(xcl).
        /// </summary>
        public static string FontSize {
            get {
                return ResourceManager.GetString("FontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры таймера обратного отсчета.
        /// </summary>
        public static string GroupBackTimer {
            get {
                return ResourceManager.GetString("GroupBackTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры иконки.
        /// </summary>
        public static string GroupButtonIconSettings {
            get {
                return ResourceManager.GetString("GroupButtonIconSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Основной.
        /// </summary>
        public static string GroupCommon {
            get {
                return ResourceManager.GetString("GroupCommon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры шрифта таймера обратного отсчета.
        /// </summary>
        public static string GroupCounterFontSettings {
            get {
                return ResourceManager.GetString("GroupCounterFontSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры шрифта текста.
        /// </summary>
        public static string GroupTitleFontSettings {
            get {
                return ResourceManager.GetString("GroupTitleFontSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По центру.
        /// </summary>
        public static string HorizontalAlignmentEnum_Center {
            get {
                return ResourceManager.GetString("HorizontalAlignmentEnum_Center", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По левой стороне.
        /// </summary>
        public static string HorizontalAlignmentEnum_Left {
            get {
                return ResourceManager.GetString("HorizontalAlignmentEnum_Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По правой стороне.
        /// </summary>
        public static string HorizontalAlignmentEnum_Right {
            get {
                return ResourceManager.GetString("HorizontalAlignmentEnum_Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Растянуть.
        /// </summary>
        public static string HorizontalAlignmentEnum_Stretch {
            get {
                return ResourceManager.GetString("HorizontalAlignmentEnum_Stretch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет.
        /// </summary>
        public static string IconColor {
            get {
                return ResourceManager.GetString("IconColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет фона.
        /// </summary>
        public static string PageBackgroundColor {
            get {
                return ResourceManager.GetString("PageBackgroundColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Рисунок фона.
        /// </summary>
        public static string PageBackgroundImage {
            get {
                return ResourceManager.GetString("PageBackgroundImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Масштабирование рисунка фона.
        /// </summary>
        public static string PageBackgroundStretch {
            get {
                return ResourceManager.GetString("PageBackgroundStretch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фон кнопок.
        /// </summary>
        public static string PageButtonsBackground {
            get {
                return ResourceManager.GetString("PageButtonsBackground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Передний план кнопок.
        /// </summary>
        public static string PageButtonsForeground {
            get {
                return ResourceManager.GetString("PageButtonsForeground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус закругления углов угловых кнопок.
        /// </summary>
        public static string PageCornerRoundness {
            get {
                return ResourceManager.GetString("PageCornerRoundness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет текущего эффекта.
        /// </summary>
        public static string PageCurrentEffect {
            get {
                return ResourceManager.GetString("PageCurrentEffect", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота страницы.
        /// </summary>
        public static string PageHeight {
            get {
                return ResourceManager.GetString("PageHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Страница готова к эфиру.
        /// </summary>
        public static string PageReadyForAir {
            get {
                return ResourceManager.GetString("PageReadyForAir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина страницы.
        /// </summary>
        public static string PageWidth {
            get {
                return ResourceManager.GetString("PageWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заполняеть.
        /// </summary>
        public static string PictStretch_Fill {
            get {
                return ResourceManager.GetString("PictStretch_Fill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расположен по левому верхнему краю без масштабирования.
        /// </summary>
        public static string PictStretch_None {
            get {
                return ResourceManager.GetString("PictStretch_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Без изменений внешних пропорций, возможно заполнение части кнопки.
        /// </summary>
        public static string PictStretch_Uniform {
            get {
                return ResourceManager.GetString("PictStretch_Uniform", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Без изменений внешних пропорций, возможно выступание за границу кнопки.
        /// </summary>
        public static string PictStretch_UniformToFill {
            get {
                return ResourceManager.GetString("PictStretch_UniformToFill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на (авт/px/cl/%).
        /// </summary>
        public static string Postfix_Buttons {
            get {
                return ResourceManager.GetString("Postfix_Buttons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на (авт/px/cl/%).
        /// </summary>
        public static string Postfix_Counter {
            get {
                return ResourceManager.GetString("Postfix_Counter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ограниченный.
        /// </summary>
        public static string PREROLL_MODE_CAN_COMPLETE {
            get {
                return ResourceManager.GetString("PREROLL_MODE_CAN_COMPLETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Завершение фрагмента.
        /// </summary>
        public static string PREROLL_MODE_COMPLETE {
            get {
                return ResourceManager.GetString("PREROLL_MODE_COMPLETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорирование.
        /// </summary>
        public static string PREROLL_MODE_NEVER {
            get {
                return ResourceManager.GetString("PREROLL_MODE_NEVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Азбучный.
        /// </summary>
        public static string PREROLL_MODE_NO_PREV {
            get {
                return ResourceManager.GetString("PREROLL_MODE_NO_PREV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Прероллирование.
        /// </summary>
        public static string PrerollMode {
            get {
                return ResourceManager.GetString("PrerollMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры.
        /// </summary>
        public static string PropsGroupCommon {
            get {
                return ResourceManager.GetString("PropsGroupCommon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Основной параметр.
        /// </summary>
        public static string PropsGroupCommonForCommon {
            get {
                return ResourceManager.GetString("PropsGroupCommonForCommon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры воспроизведения.
        /// </summary>
        public static string PropsGroupCommonForPlayback {
            get {
                return ResourceManager.GetString("PropsGroupCommonForPlayback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки плавного изменения громкости.
        /// </summary>
        public static string PropsGroupFader {
            get {
                return ResourceManager.GetString("PropsGroupFader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки плавного изменения громкости кнопок.
        /// </summary>
        public static string PropsGroupHeader {
            get {
                return ResourceManager.GetString("PropsGroupHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Иконки на кнопке плеера.
        /// </summary>
        public static string PropsGroupIcons {
            get {
                return ResourceManager.GetString("PropsGroupIcons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кнопки проигрывателя.
        /// </summary>
        public static string PropsGroupUserButtons {
            get {
                return ResourceManager.GetString("PropsGroupUserButtons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кнопки.
        /// </summary>
        public static string PropsTabButtons_ResName {
            get {
                return ResourceManager.GetString("PropsTabButtons_ResName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Основные свойства.
        /// </summary>
        public static string PropsTabCommon_ResName {
            get {
                return ResourceManager.GetString("PropsTabCommon_ResName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Громкость.
        /// </summary>
        public static string PropsTabFader_ResName {
            get {
                return ResourceManager.GetString("PropsTabFader_ResName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проигрывание.
        /// </summary>
        public static string PropsTabPlayback_ResName {
            get {
                return ResourceManager.GetString("PropsTabPlayback_ResName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Иконки.
        /// </summary>
        public static string PropsTabUserButtons_ResName {
            get {
                return ResourceManager.GetString("PropsTabUserButtons_ResName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Можно краснуть.
        /// </summary>
        public static string RestartBtn {
            get {
                return ResourceManager.GetString("RestartBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Drop.
        /// </summary>
        public static string ShowIconDrop {
            get {
                return ResourceManager.GetString("ShowIconDrop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Использовать.
        /// </summary>
        public static string ShowIconFader {
            get {
                return ResourceManager.GetString("ShowIconFader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C последующим.
        /// </summary>
        public static string ShowIconHaveNext {
            get {
                return ResourceManager.GetString("ShowIconHaveNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C предыдущим.
        /// </summary>
        public static string ShowIconHavePrev {
            get {
                return ResourceManager.GetString("ShowIconHavePrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C повтором.
        /// </summary>
        public static string ShowIconLoop {
            get {
                return ResourceManager.GetString("ShowIconLoop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No audio.
        /// </summary>
        public static string ShowIconNoaudio {
            get {
                return ResourceManager.GetString("ShowIconNoaudio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Over.
        /// </summary>
        public static string ShowIconOver {
            get {
                return ResourceManager.GetString("ShowIconOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TS.
        /// </summary>
        public static string ShowIconTs {
            get {
                return ResourceManager.GetString("ShowIconTs", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Центр громкости.
        /// </summary>
        public static string SJM_FADER_POS_CENTER {
            get {
                return ResourceManager.GetString("SJM_FADER_POS_CENTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Левая громкость.
        /// </summary>
        public static string SJM_FADER_POS_LEFT {
            get {
                return ResourceManager.GetString("SJM_FADER_POS_LEFT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Правая громкость.
        /// </summary>
        public static string SJM_FADER_POS_RIGHT {
            get {
                return ResourceManager.GetString("SJM_FADER_POS_RIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Положение фейдера.
        /// </summary>
        public static string SjmFaderPos {
            get {
                return ResourceManager.GetString("SjmFaderPos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Основные.
        /// </summary>
        public static string TabCommon {
            get {
                return ResourceManager.GetString("TabCommon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Растяжение по времени.
        /// </summary>
        public static string TimeStretch {
            get {
                return ResourceManager.GetString("TimeStretch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внизу.
        /// </summary>
        public static string VerticalAlignmentEnum_Bottom {
            get {
                return ResourceManager.GetString("VerticalAlignmentEnum_Bottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По центру.
        /// </summary>
        public static string VerticalAlignmentEnum_Center {
            get {
                return ResourceManager.GetString("VerticalAlignmentEnum_Center", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Растянуть.
        /// </summary>
        public static string VerticalAlignmentEnum_Stretch {
            get {
                return ResourceManager.GetString("VerticalAlignmentEnum_Stretch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вверху.
        /// </summary>
        public static string VerticalAlignmentEnum_Top {
            get {
                return ResourceManager.GetString("VerticalAlignmentEnum_Top", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота зоны (%).
        /// </summary>
        public static string ZoneHeightRelative {
            get {
                return ResourceManager.GetString("ZoneHeightRelative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Иконка.
        /// </summary>
        public static string ZoneIcon {
            get {
                return ResourceManager.GetString("ZoneIcon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Позиция X(%).
        /// </summary>
        public static string ZoneLocationX {
            get {
                return ResourceManager.GetString("ZoneLocationX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Позиция Y(%).
        /// </summary>
        public static string ZoneLocationY {
            get {
                return ResourceManager.GetString("ZoneLocationY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры зоны.
        /// </summary>
        public static string ZoneSettings {
            get {
                return ResourceManager.GetString("ZoneSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текст.
        /// </summary>
        public static string ZoneText {
            get {
                return ResourceManager.GetString("ZoneText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина зоны (%).
        /// </summary>
        public static string ZoneWidthRelative {
            get {
                return ResourceManager.GetString("ZoneWidthRelative", resourceCulture);
            }
        }
    }
}
