// Stand-in for PlayMaker (HutongGames.PlayMaker): the FSM variables actions expose, with PlayMaker's conversions from raw values.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// This stub's NamedVariable has no members, unlike PlayMaker's, which gives each variable a
    /// Name and other settings, so a variable here is only its Value.
    /// </summary>
    public abstract class NamedVariable
    {
    }

    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }

        public static implicit operator FsmBool(bool value)
        {
            return new FsmBool { Value = value };
        }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { Value = value };
        }
    }

    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }

        public static implicit operator FsmInt(int value)
        {
            return new FsmInt { Value = value };
        }
    }

    public class FsmString : NamedVariable
    {
        public string Value { get; set; }

        public static implicit operator FsmString(string value)
        {
            return new FsmString { Value = value };
        }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }

        public static implicit operator FsmGameObject(GameObject value)
        {
            return new FsmGameObject { Value = value };
        }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value { get; set; }

        public static implicit operator FsmVector3(Vector3 value)
        {
            return new FsmVector3 { Value = value };
        }
    }
}
