// Engine stand-in: the UnityEngine.Serialization and UnityEngine.Assertions namespaces, imported by the code but not used.
namespace UnityEngine.Serialization
{
	// Keeps the namespace in the assembly so `using UnityEngine.Serialization;` compiles.
	internal static class SerializationNamespace
	{
	}
}

namespace UnityEngine.Assertions
{
	// Keeps the namespace in the assembly so `using UnityEngine.Assertions;` compiles.
	internal static class AssertionsNamespace
	{
	}
}
