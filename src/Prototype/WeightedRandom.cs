/*
 * Picks a random index with probability proportional to the given weights. CalcLookups turns the
 * weights into a normalized cumulative table, and PrecalculatedRandomW searches that table with a
 * UnityEngine.Random.value draw. Callers that reuse the same weights can build the table once,
 * while RandomW rebuilds it on every call.
 */
namespace Prototype
{
    public static class WeightedRandom
    {
        public static float[] CalcLookups(float[] weights)
        {
            var total = 0f;

            // sum all weights
            for (var i = 0; i < weights.Length; i++)
            {
                total = total + weights[i];
            }

            var lookups = new float[weights.Length];

            // calculate cumulative probability for each weight
            for (var i = 0; i < weights.Length; i++)
            {
                // For example, weights {1, 3} with total 4 give lookups {0.25, 1.0}; the last
                // entry is about 1, up to float rounding, and a zero total gives NaN entries.
                lookups[i] = (weights[i] / total) + (i != 0 ? lookups[i - 1] : 0);
            }

            return lookups;
        }

        private static int binary_search(float needle, float[] lookups)
        {
            var power = lookups.Length - 1;

            var bottom = 0;
            var top = power;
            var pivot = 0;

            if (lookups.Length < 2)
                return 0;

            // Searches for the first entry not below the needle. With lookups {0.25, 1.0} and
            // needle 0.6, pivot 0 is below, so bottom becomes 1 and equals top; lookups[1] is not
            // below 0.6, so 1 is returned.
            while (bottom < top)
            {
                pivot = (top + bottom) / 2;
                if (lookups[pivot] < needle)
                    bottom = pivot + 1;
                else if (lookups[pivot] > needle)
                    top = pivot - 1;
                else
                {
                    return pivot;
                }
            }

            if (bottom != top)
            {
                return pivot;
            }
            else if (lookups[bottom] < needle)
            {
                return bottom + 1;
            }
            else return bottom;
        }

        public static int RandomW(float[] weights)
        {
            var lookups = CalcLookups(weights);
            return PrecalculatedRandomW(lookups);
        }

        public static int PrecalculatedRandomW(float[] lookups)
        {
            // An empty table returns -1 rather than an index, and a single-entry table always
            // gives 0.
            if (lookups.Length > 0)
                return binary_search(UnityEngine.Random.value, lookups);
            else return -1;
        }
    }
}
