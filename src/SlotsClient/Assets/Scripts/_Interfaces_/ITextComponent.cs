/// <summary>
/// Abstraction over a Unity text component that exposes its readable and writable text, its
/// GameObject and its Transform.
/// </summary>
public interface ITextComponent
{
	string text
	{
		get;
		set;
	}

    UnityEngine.GameObject gameObject
    {
        get;
    }

	UnityEngine.Transform transform
	{
		get;
	}
}
