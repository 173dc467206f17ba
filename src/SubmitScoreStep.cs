/// <summary>
/// Score submission steps numbered 0 to 2 in declaration order.
/// </summary>
public enum SubmitScoreStep
{
	EnterSchool,
	VerifySchool,
	SuccessfulSubmit
}
