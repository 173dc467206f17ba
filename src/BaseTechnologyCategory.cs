/*
 * Technology categories numbered upward from None at 49, so ArtificialPhotoSynthesis is 50 and
 * WorldBattery 70, and the default zero names no member.
 */
using UnityEngine;

public enum BaseTechnologyCategory {
None		= 49,
ArtificialPhotoSynthesis,
Battery,
BrainComputerInterfaces,
Brick,
CarbonNanoTubes,
Display,
FuelCells,
Glass,
InternetOfThings,
LabOnAChip,
NanoRobots,
Paper,
PhotoReductionOfCO2,
PrintableProsthetics,
SemiConductor,
SolarPanel,
Steel,
TargetedDrugDelivery,
TransientElectronics,
WaterDesalination,
WorldBattery,
}
