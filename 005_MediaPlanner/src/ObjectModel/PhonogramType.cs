/*
 * Defines the three built-in spot show types, a lookup over any list of show types by their
 * ShowType value, and the SpotShowType entity itself. The static constructor fills the shared
 * default list once, before SpotShowTypes is first used. SpotShowType.SpotType maps the stored
 * ShowType onto the SpotType enumeration. Equality, ordering and cloning all keep the Id as the
 * object's identity, so two instances with the same Id count as the same type even when their
 * names or show types differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MediaPlanner.ObjectModel
{
    public class SpotShowTypes
    {
        #region Данные, с которыми работает клиент - рекламное время, спонсорство и прямое включение

        /// <summary>
        /// Shared by every caller: the getter hands out this same list, so an entry added or
        /// removed through DefaultSpotShowTypes is seen everywhere.
        /// </summary>
        private static List<SpotShowType> defaultSpotShowTypes = new List<SpotShowType>();

        public static List<SpotShowType> DefaultSpotShowTypes
        {
            get { return defaultSpotShowTypes; }
        }

        static SpotShowTypes()
        {
            // Each default entry gets an Id one higher than its ShowType, and ShowType values 0, 1
            // and 2 are exactly the ones the SpotType property maps to the system values.
            defaultSpotShowTypes.Add(new SpotShowType(1, 0, Properties.Resources.Str_PhonogramType_BlockShow, true));
            defaultSpotShowTypes.Add(new SpotShowType(2, 1, Properties.Resources.Str_PhonogramType_Sponsoring, true));
            defaultSpotShowTypes.Add(new SpotShowType(3, 2, Properties.Resources.Str_PhonogramType_DirectInclusion, true));
        }
        #endregion
    }

    public static class SpotShowTypeExt
    {
        /// <summary>
        /// Возвращает пользовательский тип SpotShowType , соответствующий значению showType
        /// </summary>
        /// <param name="spotShowTypes">Список пользовательских типов</param>
        /// <param name="showType">Значение пользовательского типа, для которого надо найти название</param>
        /// <returns></returns>
        public static SpotShowType GetCustomSpotShowType(this List<SpotShowType> spotShowTypes, int showType)
        {
            // Returns the first entry whose ShowType matches, or null when none does; for example,
            // showType 1 against DefaultSpotShowTypes yields the entry built with Id 2.
            return spotShowTypes.FirstOrDefault(x => x.ShowType == showType);
        }
    }

    public class SpotShowType : BusinessEntity, IComparable<SpotShowType>, IComparable, ICloneable
    {
        public SpotShowType()
        { }

        public SpotShowType(int id, int type, string name, bool system = true)
        {
            Id = id;
            showType = type;
            spotTypeName = name;
            systemType = system;
        }

        private string spotTypeName;
        private int showType;
        private bool systemType;

        public string Name
        {
            get { return spotTypeName; }
            set { spotTypeName = value; }
        }

        /// <summary>
        /// Значение типа, используемое при сохранении в БД
        /// - для системных типов (СВ, Спонсорство, прямое включение) совпадает с SpotType
        /// - для пользовательских типов - множество затравок, генерированных Randomg
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int ShowType
        {
            get { return showType; }
            set { showType = value; }
        }

        /// <summary>
        /// Тип системный или пользовательский
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool SystemType
        {
            get { return systemType; }
            set { systemType = value; }
        }

        public override string ToString()
        {
            return spotTypeName;
        }

        /// <summary>
        /// Если пользовательский тип задан, как системный, возвращает соответствующий ему тип SpotType, иначе Custom
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public SpotType SpotType
        {
            get
            {
                // Only showType decides the result; the SystemType flag is not consulted. For
                // example, showType 1 gives SponsoringSpot and showType 7 gives CustomSpot.
                switch (showType)
                {
                    case 0: return SpotType.ShowSpot;
                    case 1: return SpotType.SponsoringSpot;
                    case 2: return SpotType.DirectInclusionSpot;
                    default: return SpotType.CustomSpot;
                }
            }

        }

        #region ICloneable Members

        /// <summary>
        /// Создает клон типа как у объектов класса SpotShowType.
        /// </summary>
        public object Clone()
        {
            // The clone has the same Id, so it compares equal to the original under the Id-based
            // == and Equals.
            return new SpotShowType(Id, showType, spotTypeName, systemType);
        }
        #endregion

        #region Реализация оператора сравнения.

        public static bool operator ==(SpotShowType type1, SpotShowType type2)
        {
            // Two nulls are equal through ReferenceEquals, a null and a non-null are not, and two
            // non-null instances are equal exactly when their Ids match. The static object.Equals
            // calls against null do not recurse into this operator.
            return ReferenceEquals(type1, type2) || !Equals(type1, null) && !Equals(type2, null)
                    && type1.Id == type2.Id;
        }

        public static bool operator !=(SpotShowType type1, SpotShowType type2)
        {
            return !(type1 == type2);
        }

        public override bool Equals(object obj)
        {
            // Any argument that is not a SpotShowType, including null, gives false.
            return obj is SpotShowType ? this == (SpotShowType)obj : false;
        }

        public override int GetHashCode()
        {
            // A constant hash keeps equal instances, which share an Id, on the same hash code, but
            // every instance then falls into the same bucket of a hashed collection.
            return 0;
        }

        #endregion Реализация оператора сравнения.

        #region IComparable<SpotShowType> Members

        int IComparable<SpotShowType>.CompareTo(SpotShowType other)
        {
            return this.Id.CompareTo(other.Id);
        }

        #endregion


        #region IComparable Members

        int IComparable.CompareTo(object obj)
        {
            // The argument is cast directly, so anything other than a SpotShowType raises
            // InvalidCastException.
            return this.Id.CompareTo(((SpotShowType)obj).Id);
        }

        #endregion
    }
}
