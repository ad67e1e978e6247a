// Stand-in for Java.Interop's Java.Lang and Java.Lang.Reflect (Mono.Android): the base of every bound Java object
// and the reflection that AndroidHelpers.SetShiftMode uses. Reflection here reaches the stand-in's own .NET fields.
using System;
using System.Reflection;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Class Class => new Class(GetType());
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }

    public sealed class Class : Object
    {
        readonly Type type;
        internal Class(Type type) { this.type = type; }

        public Reflect.Field GetDeclaredField(string name) =>
            new Reflect.Field(type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Java.Lang.Object
    {
        readonly FieldInfo field;
        internal Field(FieldInfo field) { this.field = field; }

        public bool Accessible { get; set; }
        public void SetBoolean(Java.Lang.Object obj, bool value) => field?.SetValue(obj, value);
    }
}
