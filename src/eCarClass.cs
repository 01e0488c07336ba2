/// <summary>
/// Performance class of a car; its name is also the name of the class logo. Extreme missions need
/// class A or S.
/// </summary>
public enum eCarClass {
	C,
	B,
	A,
	S
}
