using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A custom event parameter that allows for serialization in Unity.
/// </summary>
/// <remarks>
/// Unity doesn't support serializing generic types out of the box
/// (see http://blogs.unity3d.com/2014/06/24/serialization-in-unity/).
/// This class extends the generic parameter with a type of value
/// currently held by the parameter.
///
/// Following custom types can be stored in this custom event parameter:
///     bool
///     int
///     string
///     float
///     transform
///     vector3
/// If more types have to be handled, list them below and add
/// the necessary code to properly handle it.
/// </remarks>
[System.Serializable]
public class RalroRoEventParam : IClone<RalroRoEventParam>
{
    /// <summary>
    /// Unity stores enum fields by their numeric value, so reordering or inserting members changes
    /// what existing serialized parameters mean; append new kinds before unhandledParam instead.
    /// </summary>
    public enum ParamTypeEnum
    {
        boolParam,
        intParam,
        stringParam,
        floatParam,
        /// <summary>
        /// No field, setter or GetCurrentParam case exists for objectParam, so a parameter set to
        /// it falls into the error branch.
        /// </summary>
        objectParam,
        transformParam,
        vector3Param,
        unhandledParam
    }

    /// <summary>
    /// Every typed field is serialized regardless of kind; ParamType alone decides which one
    /// GetCurrentParam reports.
    /// </summary>
    [SerializeField]
    public ParamTypeEnum ParamType;
    [SerializeField]
    private bool boolParameter;
    [SerializeField]
    private int intParameter;
    [SerializeField]
    private string stringParameter;
    [SerializeField]
    private float floatParameter;
    [SerializeField]
    private Transform transformParameter;
    [SerializeField]
    private Vector3 vector3Parameter;

    public RalroRoEventParam() { }

    /// <summary>
    /// Builds a parameter whose kind matches a reflected method parameter, seeded with that type's
    /// default value.
    /// </summary>
    public RalroRoEventParam(ParameterInfo pi)
    {
        if (pi.ParameterType == typeof(int))
        {
            this.IntParameter = 0;
        }
        else if (pi.ParameterType == typeof(string))
        {
            this.StringParameter = string.Empty;
        }
        else if (pi.ParameterType == typeof(float))
        {
            this.FloatParameter = 0f;
        }
        else if (pi.ParameterType == typeof(bool))
        {
            BoolParameter = false;
        }
        else if (pi.ParameterType == typeof(Transform))
        {
            // Assigning null still goes through the setter, which is what records the transform
            // kind.
            this.TransformParameter = null;
        }
        else if (pi.ParameterType == typeof(Vector3))
        {
            this.Vector3Parameter = Vector3.zero;
        }
        else
        {
            // Every typed field keeps its default here; only ParamType marks the parameter as
            // unusable.
            this.ParamType = ParamTypeEnum.unhandledParam;
        }
    }

    /// <summary>
    /// Same type dispatch as above, but seeded from a supplied default; a defValue that can't be
    /// converted or cast throws rather than falling back.
    /// </summary>
    public RalroRoEventParam(ParameterInfo pi, object defValue)
    {
        if (pi.ParameterType == typeof(int))
        {
            // Convert handles boxed numerics and numeric strings, e.g. the string "3" becomes 3; a
            // null defValue gives 0, false or null instead of throwing.
            this.IntParameter = Convert.ToInt32(defValue);
        }
        else if (pi.ParameterType == typeof(string))
        {
            this.StringParameter = Convert.ToString(defValue);
        }
        else if (pi.ParameterType == typeof(float))
        {
            this.FloatParameter = Convert.ToSingle(defValue);
        }
        else if (pi.ParameterType == typeof(bool))
        {
            this.BoolParameter = Convert.ToBoolean(defValue);
        }
        else if (pi.ParameterType == typeof(Transform))
        {
            this.TransformParameter = (Transform)defValue;
        }
        else if (pi.ParameterType == typeof(Vector3))
        {
            // Unboxing needs an actual boxed Vector3, so a null defValue throws here.
            this.Vector3Parameter = (Vector3)defValue;
        }
        else
        {
            this.ParamType = ParamTypeEnum.unhandledParam;
        }
    }

    /// <summary>
    /// Gets or sets the bool parameter.
    /// </summary>
    /// <value>The bool parameter.</value>
    public bool BoolParameter
    {
        get { return this.boolParameter; }
        // Each setter also switches ParamType, so the last property written decides the kind the
        // parameter reports.
        set 
        {
            boolParameter = value;
            ParamType = ParamTypeEnum.boolParam;
        }
    }

    /// <summary>
    /// Gets or sets the int parameter.
    /// </summary>
    /// <value>The int parameter.</value>
    public int IntParameter
    {
        get { return this.intParameter; }
        set
        {
            intParameter = value;
            ParamType = ParamTypeEnum.intParam;
        }
    }

    /// <summary>
    /// Gets or sets the string parameter.
    /// </summary>
    /// <value>The string parameter.</value>
    public string StringParameter
    {
        get { return this.stringParameter; }
        set
        {
            stringParameter = value;
            ParamType = ParamTypeEnum.stringParam;
        }
    }
    
    /// <summary>
    /// Gets or sets the float parameter.
    /// </summary>
    /// <value>The float parameter.</value>
    public float FloatParameter
    {
        get { return this.floatParameter; }
        set 
        {
            floatParameter = value;
            ParamType = ParamTypeEnum.floatParam;
        }
    }

    /// <summary>
    /// Gets or sets the transform parameter.
    /// </summary>
    /// <value>The transform parameter.</value>
    public Transform TransformParameter
    {
        get { return this.transformParameter; }
        set
        {
            transformParameter = value;
            ParamType = ParamTypeEnum.transformParam;
        }
    }

    /// <summary>
    /// Gets or sets the vector3 parameter.
    /// </summary>
    /// <value>The vector3 parameter.</value>
    public Vector3 Vector3Parameter
    {
        get { return this.vector3Parameter; }
        set
        {
            vector3Parameter = value;
            ParamType = ParamTypeEnum.vector3Param;
        }
    }
    
    /// <summary>
    /// Gets the current param value.
    /// </summary>
    /// <value>The current param.</value>
    public object GetCurrentParam
    {
        get
        {
            switch (this.ParamType)
            {
                case ParamTypeEnum.boolParam: return this.boolParameter;
                case ParamTypeEnum.intParam: return this.intParameter;
                case ParamTypeEnum.stringParam: return this.stringParameter;
                case ParamTypeEnum.floatParam: return this.floatParameter;
                case ParamTypeEnum.transformParam: return this.transformParameter;
                case ParamTypeEnum.vector3Param: return this.vector3Parameter;
                // Reached for objectParam and unhandledParam; callers get null back and must
                // handle it.
                default:
                    Debug.LogError("This should not happen");
                    return null;
            }
        }
    }
    
    /// <summary>
    /// Clone the data.
    /// </summary>
    public RalroRoEventParam Clone()
    {
        // Create a blank event args, then call the overload.
        return this.Clone<RalroRoEventParam>();
    }
    
    /// <summary>
    /// Clone the data. Create clean clone of type T.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T Clone<T>() where T : RalroRoEventParam, new()
    {
        // Fields are copied directly instead of through the setters so that ParamType stays
        // exactly as in the source.
        T result = new T();
        result.ParamType = ParamType;
        result.boolParameter = this.boolParameter;
        result.intParameter = this.intParameter;
        result.stringParameter = this.stringParameter;
        result.floatParameter = this.floatParameter;
        // The Transform reference is shared between source and clone, not duplicated.
        result.transformParameter = this.transformParameter;
        result.vector3Parameter = this.vector3Parameter;
        return result;
    }
}
