/*
 * Builds a test object whose fields cover a long, a Vector3, a private string, an attributed
 * protected int, arrays, a list, a hash set, a flat dictionary and a nested dictionary, and fills
 * them with random values in RandomInstance. ToString prints the scalar fields and then the array,
 * list and set contents, each collection headed by its element count. It skips any collection that
 * is null.
 */
using System.Text;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace LitJson
{
    public class BaseClass
    {
        /// <summary>
        /// Declared as long, but RandomInstance only ever stores an int from 0 to 99 in it.
        /// </summary>
        public long f;
        public Vector3 v;
        /// <summary>
        /// Private and without the attribute that testint carries, though ToString still prints it.
        /// </summary>
        string teststring;
        [JsonSerialize]
        protected int testint;
        public int[] inttest;
        public bool[] boolooltest;
        public List<string> list;
        public HashSet<string> hash;
        public Dictionary<string, string> dict;
        public Dictionary<string, Dictionary<string, string>> multidict;

        public static BaseClass RandomInstance()
        {
            var result = new BaseClass();
            // The int overload of Random.Range excludes its upper bound, so this yields 0 to 99.
            result.f = UnityEngine.Random.Range(0, 100);
            result.v = Vector3Extension.Random(new Vector3(100, 100, 100));
            result.teststring = StringExtension.Generate(UnityEngine.Random.Range(0, 100));
            result.testint = UnityEngine.Random.Range(50, 100);
            // Each collection size comes from Range(5, 10), which gives 5 to 9 elements.
            int count = UnityEngine.Random.Range(5, 10);
            result.inttest = new int[count];
            for (int i= 0;i< count;i++)
            {
                result.inttest[i] = UnityEngine.Random.Range(0, 100);
            }
            count = UnityEngine.Random.Range(5, 10);
            result.boolooltest = new bool[count];
            for (int i = 0; i < count; i++)
            {
                // Range(0, 2) returns 0 or 1, so each flag is true about half the time.
                result.boolooltest[i] = UnityEngine.Random.Range(0, 2) == 1;
            }
            count = UnityEngine.Random.Range(5, 10);
            result.list = new List<string>(count);
            for (int i = 0; i < count; i++)
            {
                result.list.Add(StringExtension.Generate(UnityEngine.Random.Range(0, 100)));
            }
            count = UnityEngine.Random.Range(5, 10);
            // HashSet ignores duplicate strings, so the set can end up with fewer than count
            // items.
            result.hash = new HashSet<string>();
            for (int i = 0; i < count; i++)
            {
                result.hash.Add(StringExtension.Generate(UnityEngine.Random.Range(0, 100)));
            }
            count = UnityEngine.Random.Range(5, 10);
            result.dict = new Dictionary<string, string>();
            for (int i = 0; i < count; i++)
            {
                var key = StringExtension.Generate(UnityEngine.Random.Range(0, 100));
                var val = StringExtension.Generate(UnityEngine.Random.Range(0, 100));
                // A repeated random key is skipped instead of being passed to Add, which would
                // throw, so the dictionary may hold fewer than count entries.
                if(!result.dict.ContainsKey(key))
                    result.dict.Add(key, val);
            }
            // Unlike the other collections, this count starts at 0, so the nested dictionary can
            // be empty.
            count = UnityEngine.Random.Range(0, 10);
            result.multidict = new Dictionary<string, Dictionary<string, string>>();
            for (int i = 0; i < count; i++)
            {
                var key = StringExtension.Generate(UnityEngine.Random.Range(0, 100));
                var subkey = StringExtension.Generate(UnityEngine.Random.Range(0, 100));
                var val = StringExtension.Generate(UnityEngine.Random.Range(0, 100));
                // Every inner dictionary gets exactly one entry, and a repeated outer key drops
                // its sub key and value.
                if(!result.multidict.ContainsKey(key))
                {
                    var subdict = new Dictionary<string, string>();
                    subdict.Add(subkey, val);
                    result.multidict.Add(key, subdict);
                }
            }
            return result;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("F: " + f);
            sb.AppendLine("v: " + v);
            sb.AppendLine("teststring: " + teststring);
            sb.AppendLine("testint: " + testint);
            // Only non-null collections are printed, and dict and multidict are never printed.
            if(boolooltest != null)
            {
                sb.AppendLine("boolooltest: " + boolooltest.Length);
                for (int i = 0, c = boolooltest.Length; i < c; i++) sb.AppendLine("   " + boolooltest[i]);
            }

            if (inttest != null)
            {
                sb.AppendLine("inttest: " + inttest.Length);
                for (int i = 0, c = inttest.Length; i < c; i++) sb.AppendLine("   " + inttest[i]);
            }

            if (list != null)
            {
                sb.AppendLine("list: " + list.Count);
                for (int i = 0, c = list.Count; i < c; i++) sb.AppendLine("   " + list[i]);
            }

            if (hash != null)
            {
                sb.AppendLine("hash: " + hash.Count);
                foreach (var h in hash) sb.AppendLine("   " + h);
            }
            return sb.ToString();
        }
    }
}
