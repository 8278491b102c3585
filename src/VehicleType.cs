/// <summary>
/// Vehicle kinds numbered from 1, from Combine at 1 to Dozer at 9.
/// </summary>
public enum VehicleType
{
	Combine = 1,
	ATV,
	LargeTractor,
	GardenTractor,
	MediumTractor,
	SkidSteer,
	UTV,
	Sprayer,
	Dozer
}
