/// <summary>
/// The bases in running order; adding 1 steps a runner to the next base.
/// </summary>
public enum BaseType
{
	NONE = 0,
	B1,
	B2,
	B3,
	HOME,
}
