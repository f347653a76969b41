/// <summary>
/// An empty miner entry; AnimationController uses only the number of entries in the model's uncles
/// dictionary.
/// </summary>
public class UncleContainer
{
}
