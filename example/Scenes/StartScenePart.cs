using System;

/// <summary>
/// Marks a public static method that adds objects to the start scene (the game's persistent objects);
/// the start scene's builder calls every such method.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class StartScenePartAttribute : Attribute
{
}
