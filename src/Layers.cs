/// <summary>
/// The scene's Unity layer numbers; user layers start at 8. Roads and ground stay on layer 0,
/// below Structure.
/// </summary>
public class Layers {
	public const int Car       = 8;
	public const int Structure = 9;
}
