/// <summary>
/// Base for contraption builders. Here InitContraption returns null; subclasses build a pooled Path
/// and set difficulty and range, which Contraptions reads when filtering candidates. repeatAllowed
/// starts true.
/// </summary>
public class Contraption
{
	protected int _difficulty;
	protected float _range;
	protected bool _repeatAllowed = true;
	
	public Contraption()
	{
	}

	public virtual Path InitContraption(
		ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		return null;
	}

	public int difficulty {
		get {return _difficulty;}
		set {_difficulty = value;}
	}

	public float range {
		get {return _range;}
		set {_range = value;}
	}

	public bool repeatAllowed {
		get {return _repeatAllowed;}
		set {_repeatAllowed = value;}
	}
}
