/// <summary>
/// Tool categories and tool types; Undefined is 0 and Temperature 3, so 1 and 2 name no member and
/// Printer is 27.
/// </summary>
public enum InteractionToolCategory {
	OneShot,
	Range
}

public enum InteractionToolType {
	Undefined = 0,
	Temperature = 3,
	Time,
	Pressure,
	Saw,
	Paper_Press,
	Cutting,
	Ion_Source,
	Paper_Pulping,
	Polishing,
	Rotation,
	Separator,
	Deposition,
	Lithography,
	Etching,
	Oxygen_Lance,
	Printing,
	Chemical_Vapour_Deposition,
	Multi_Media_Filter,
	Carbon_Filter,
	Cartridge_Filter,
	Reverse_Osmosis_System,
	Forward_Osmosis_Cell,
	Sonicator,
	Surgery,
	Printer,
}
