/*
 * Exercises JsonMapper round trips with holder classes that use nested and typed dictionaries,
 * plus pairs of source and target classes for the rename, delete and add cases. Each test
 * serializes one type with ToJson, reads the text back with FromJsonString into the same type or
 * another one, and logs the result through Debug.Log. Test runs only UserDataTest. The rename and
 * delete tests toggle static JsonMapper flags and call ClearDatas between a run with the
 * attributes disabled and a run with them enabled.
 */
using System;
using System.Collections.Generic;
using KJson;
using RalroRo.Extensions;
using UnityEngine;

namespace LitJson
{
    public class A
    {
        public Dictionary<string, Dictionary<string, string>> test = new Dictionary<string, Dictionary<string, string>>();
        public Dictionary<string, string> stringdict = new Dictionary<string, string>();
        public Dictionary<string, float> floatdict = new Dictionary<string, float>();
        public Dictionary<string, int> intdict = new Dictionary<string, int>();
    }
    /// <summary>
    /// B, C and D mix int and string keys at the outer and inner dictionary levels.
    /// </summary>
    public class B
    {
        public Dictionary<string, Dictionary<int, string>> test = new Dictionary<string, Dictionary<int, string>>();
    }
    public class C
    {
        public Dictionary<int, Dictionary<string, string>> test = new Dictionary<int, Dictionary<string, string>>();
    }
    public class D
    {
        public Dictionary<int, Dictionary<int, string>> test = new Dictionary<int, Dictionary<int, string>>();
    }

    public static class JsonTest
    {
        public static Dictionary<System.Type, object[]> AttrCache = new Dictionary<Type, object[]>();
        public static void Test()
        {
            UserDataTest();
        }

        

        static void UserDataTest()
        {
            // Each dictionary gets one entry, so the logged output shows whether nested, string,
            // float and int values come back from the JSON.
            var a = new A();
            a.test.Add("1", new Dictionary<string, string>() { { "2", "3" } });
            a.stringdict.Add("1", "sert");
            a.floatdict.Add("1", 1.99f);
            a.intdict.Add("1", 2);
            var json = JsonMapper.ToJson(a);
            Debug.Log("A" + Environment.NewLine + JsonMapper.ToJson(a));

            // Reads the text back into a fresh A, and the loops below print every key and value
            // that survived.
            var result = json.FromJsonString<A>();
            foreach (var item in result.test)
            {
                Debug.Log(item.Key);
                foreach (var subitem in item.Value)
                {
                    Debug.Log(subitem.Key + " " + subitem.Value);
                }
            }

            foreach (var item in result.stringdict)
            {
                Debug.Log(item.Key + " " + item.Value);
            }
            foreach (var item in result.floatdict)
            {
                Debug.Log(item.Key + " " + item.Value);
            }
            foreach (var item in result.intdict)
            {
                Debug.Log(item.Key + " " + item.Value);
            }
        }

		

        static void RenameTest()
        {
            // With rename attributes off, the JSON keys i and s have no matching field in
            // JsonRenameB, so the conversion may fail. The catch logs the message so that the
            // enabled run still takes place.
            try
            {
                JsonMapper.EnableRenameAttributes = false;
                var result = new JsonRenameA().ToJson().FromJsonString<JsonRenameB>();
                Debug.Log(result);
            }
            catch(Exception ex)
            {
                Debug.Log("Rename Error: " + ex.Message);
            }
            // The static flag and the cleared data affect every later mapper call, so
            // EnableRenameAttributes is left true when this method returns.
            JsonMapper.ClearDatas();
            JsonMapper.EnableRenameAttributes = true;
            var result2 = new JsonRenameA().ToJson().FromJsonString<JsonRenameB>();
            Debug.Log(result2);
        }

        static void DeleteTest()
        {
            try
            {
                // JsonDeleteB has no field s, so this run with deletion off is wrapped to log any
                // error instead of ending the test.
                JsonMapper.EnableDeleteAttributes = false;
                var result = new JsonDeleteA().ToJson().FromJsonString<JsonDeleteB>();
                Debug.Log(result);
            }
            catch (Exception ex)
            {
                Debug.Log("Delete Error: " + ex.Message);
            }
            JsonMapper.ClearDatas();
            JsonMapper.EnableDeleteAttributes = true;
            var result2 = new JsonDeleteA().ToJson().FromJsonString<JsonDeleteB>();
            Debug.Log(result2);
        }

        static void AddTest()
        {
            // JsonAddA produces no f key, so this reads JSON that lacks one of the target's
            // fields.
            var result2 = new JsonAddA().ToJson().FromJsonString<JsonAddB>();
            Debug.Log(result2);
        }
    }

    public class JsonTestA
    {
        public int i = 10;
        public string s = "teszt";
        public bool b = true;

        public override string ToString()
        {
            return "I: " + i + " S: " + s + "  B: " + b;
        }
    }

    public class JsonRenameA : JsonTestA
    {

    }

    /// <summary>
    /// The attributes pair the names i and s, written from JsonTestA, with the fields IntField and
    /// stringValue.
    /// </summary>
    [JsonRename(From = "i", To = "IntField")]
    [JsonRename(From = "s", To = "stringValue")]
    public class JsonRenameB
    {
        public int IntField;
        public string stringValue;
        public bool b = true;

        public override string ToString()
        {
            return "IntField: " + IntField + " stringValue: " + stringValue + "  B: " + b;
        }
    }

    public class JsonDeleteA : JsonTestA
    {

    }

    /// <summary>
    /// Names s, which is the one JsonTestA field that JsonDeleteB lacks.
    /// </summary>
    [JsonDelete(Name = "s")]
    public class JsonDeleteB
    {
        public int i;
        public bool b;

        public override string ToString()
        {
            return "I: " + i + "  B: " + b;
        }
    }

    public class JsonAddA : JsonTestA
    {

    }
    public class JsonAddB : JsonTestA
    {
        public float f = 5.2f;

        public override string ToString()
        {
            return base.ToString() + "  f: " + f;
        }
    }

    /// <summary>
    /// Combines a rename and a delete on one type. IntField is a string here, while the source
    /// field i is an int, and the type also declares a public and a private const.
    /// </summary>
    [JsonRename(From = "i", To = "IntField")]
    [JsonDelete(Name = "s")]
    public class JsonGlobal
    {
        public const string constteststring = "test";
        const float consttestfloat = 10;
        public string IntField = "10";
        public bool b = true;

        public override string ToString()
        {
            return "I: " + IntField + "  B: " + b;
        }
    }
}
