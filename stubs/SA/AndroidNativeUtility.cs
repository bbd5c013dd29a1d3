// Stand-in for the native Android plug-in and the device it asks which packages are installed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNativeUtility : MonoBehaviour
{
	/// <summary>The packages installed on the device: empty (this machine is no Android device) unless the host fills it.</summary>
	public static readonly HashSet<string> InstalledPackages = new HashSet<string>();

	public static event Action<AN_PackageCheckResult> OnPackageCheckResult = delegate { };

	public void CheckIsPackageInstalled(string package)
	{
		OnPackageCheckResult(new AN_PackageCheckResult(package, InstalledPackages.Contains(package)));
	}
}

public class AN_PackageCheckResult
{
	public readonly string packageName;
	public readonly bool IsSucceeded;

	public AN_PackageCheckResult(string packageName, bool isSucceeded)
	{
		this.packageName = packageName;
		IsSucceeded = isSucceeded;
	}
}
