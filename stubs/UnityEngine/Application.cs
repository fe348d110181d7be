// Stands in for the Unity engine: Application (placeholder until the core lands).
namespace UnityEngine { public static class Placeholder {} }
