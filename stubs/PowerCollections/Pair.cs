// Stand-in for Wintellect.PowerCollections (Pair<TFirst,TSecond>), which no registry serves; written from
// MediaPlanner's calls: two values held together, equal when both values are equal (used as dictionary
// keys), and convertible to a KeyValuePair.
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public struct Pair<TFirst, TSecond>
    {
        public TFirst First;
        public TSecond Second;

        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Pair<TFirst, TSecond>))
                return false;
            Pair<TFirst, TSecond> other = (Pair<TFirst, TSecond>)obj;
            return EqualityComparer<TFirst>.Default.Equals(First, other.First)
                && EqualityComparer<TSecond>.Default.Equals(Second, other.Second);
        }

        public override int GetHashCode()
        {
            int first = First == null ? 0 : First.GetHashCode();
            int second = Second == null ? 0 : Second.GetHashCode();
            return unchecked(first * 397 ^ second);
        }

        public static explicit operator KeyValuePair<TFirst, TSecond>(Pair<TFirst, TSecond> pair)
        {
            return new KeyValuePair<TFirst, TSecond>(pair.First, pair.Second);
        }
    }
}
