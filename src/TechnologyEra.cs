/// <summary>
/// Eras run 1 to 6 from Primitive to FarFuture, with Undefined at 100 and zero unnamed.
/// </summary>
public enum TechnologyEra {
	Primitive = 1,
	Medieval,
	Rustic,
	Modern,
	NearFuture,
	FarFuture,
	Undefined = 100,
}
