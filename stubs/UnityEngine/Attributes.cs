// Stand-in for the Unity engine's script attributes (Unity engine API, not available here): plain markers.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The menu name and order are dropped here, while Unity's attribute keeps them as
    /// componentMenu and componentOrder.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { internal readonly Type[] m_types; public RequireComponent(Type type) { m_types = new[] { type }; } public RequireComponent(Type type, Type type2) { m_types = new[] { type, type2 }; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
}
