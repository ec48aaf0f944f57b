// Stand-in for the hardware key (a USB dongle) and its driver API, which cannot be had here.
// It answers as a machine with no key attached: no key is ever found, so HKey.CheckHaspKey()
// is -3 and the key-gated functions stay off. Nothing makes it answer "key present".

partial class HKey
{
	/// <summary>Opens the key driver; negative: no driver or key.</summary>
	public int LockStarInitialize()
	{
		return -1;
	}

	/// <summary>Looks for the first product name on key number n; 1 when found.</summary>
	public int LockStarKey1(int n)
	{
		return 0;
	}

	/// <summary>Looks for the second product name on key number n; 1 when found.</summary>
	public int LockStarKey2(int n)
	{
		return 0;
	}
}

partial class Module1
{
	/// <summary>Highest index of the attached keys; -1 when none is attached.</summary>
	public static int PidCounter = -1;

	/// <summary>Closes the key driver.</summary>
	public static void SKAPIClose()
	{
	}
}
