// Stands in for the TypeReferences package (ClassTypeReference, ClassExtendsAttribute). Working
// replacement written from the game's use (MissionData.mission): a reference to a class, saved as the
// class's name, that gives back the Type. In a data asset (src/Resources JSON) it is written as the
// plain class name, e.g. "mission": "MissionKillEnemies"; the loader makes it with the string
// constructor. A name without an assembly is looked up in every loaded assembly.
using System;

namespace TypeReferences
{
	[Serializable]
	public sealed class ClassTypeReference
	{
		/// <summary>The class's full name (or assembly-qualified name); empty for no class.</summary>
		public string classRef;

		[NonSerialized]
		private Type _type;

		public ClassTypeReference(string className)
		{
			classRef = className;
		}

		/// <summary>The class referred to; null when there is none or no loaded assembly has it.</summary>
		public Type Type
		{
			get
			{
				if (_type == null && !string.IsNullOrEmpty(classRef))
				{
					_type = Resolve(classRef);
				}
				return _type;
			}
		}

		private static Type Resolve(string name)
		{
			Type type = Type.GetType(name);
			if (type != null)
			{
				return type;
			}
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(name);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		public override string ToString()
		{
			return classRef ?? string.Empty;
		}
	}

	/// <summary>The class a ClassTypeReference field names must extend this base class (an editor constraint).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ClassExtendsAttribute : Attribute
	{
		public ClassExtendsAttribute(Type baseType)
		{
			BaseType = baseType;
		}

		public Type BaseType { get; private set; }
	}
}
