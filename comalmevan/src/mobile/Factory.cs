namespace com.almevan.mobile 
{
using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;

/// <summary>
/// A static convenience class for obtaining class objects and object instances
/// </summary>
public class Factory
{
	/// <summary>
	/// Base/core package name
	/// </summary>
	const String basePackage = "com.almevan.mobile.";

	/// <summary>
	/// Constructor intentionally private because all methods are static
	/// </summary>
	private Factory()
	{
	}

	/// <summary>
	/// Get the fully qualified platform-specific package name
	/// </summary>
	/// <param name="platform">Platform for which to get classname</param>
	public static String getPackage(int platform)
	{
		// The result is "com.almevan.mobile." plus a platform segment and a trailing dot, so
		// callers append a class name directly.
		String pkg = basePackage;

		switch (platform)
		{
			case EcPlatform.MIDP:
				pkg += "midp.";
				break;

			case EcPlatform.ANDROID:
				pkg += "android.";
				break;

			case EcPlatform.WINDOWS_MOBILE:
				pkg += "windowsmobile.";
				break;

			case EcPlatform.IOS:
                pkg += "ios.";
				break;

            case EcPlatform.WINDOWS_PHONE:
                pkg += "windowsPhone.";
                break;

			// An unknown platform yields null, and every caller treats a null package as "no
			// class", not as an error.
			default:
				pkg = null;
				break;
		}
		
		return pkg;
	}

	/// <summary>
	/// Get the fully qualified platform-specific UI package name
	/// </summary>
	/// <param name="platform">Platform for which to get classname</param>
	public static String getUIPackage(int platform)
	{
		String pkg = getPackage(platform);

		if (pkg != null)
		{
			pkg += "ui.";
		}
		return pkg;
	}
	
	/// <summary>
	/// Get the class object for the specified state
	/// </summary>
	/// <param name="platform">Platform for which to get state classname - valid values are Platform.MIDP, Platform.ANDROID, Platform.WINDOWS_MOBILE, 
	/// and Platform.IPHONE</param>
	/// <param name="newStateID">ID for state for which to get class object</param>
	/// <returns>Class object for the specified state class or UI widget on the specified platform, or null if there is none</returns>
	public static Type getClassForState(int platform, int newStateID)
	{
		String className;
		// Most states are UI classes in the platform's ui package; the first three cases below
		// override this.
		String pkg = getUIPackage(platform);
		
		// Check for every state defined in code -- not the fetched states in spec file
		switch (newStateID)
		{
			case State.ShutdownState:
				className = "ShutdownState";
				
				// Only iOS has its own ShutdownState; every other platform uses the shared class
				// in the base package.
				if (platform == EcPlatform.IOS)
				{
					pkg = getPackage(platform);
				}
				else
				{
					pkg = basePackage;
				}
				break;
				
			case State.InitialState:
				className = "InitialState";
				
				// Android and Windows Phone have their own InitialState; the rest fall back to the
				// shared base-package class.
				if (platform == EcPlatform.ANDROID || platform == EcPlatform.WINDOWS_PHONE)
				{
					pkg = getPackage(platform);
				}
				else
				{
					pkg = basePackage;
				}
				break;
			
			case State.CheckSendDataState:
				className = "CheckSendDataState";
				
				// Only Android overrides CheckSendDataState.
				if (platform == EcPlatform.ANDROID)
				{
					pkg = getPackage(platform);
				}
				else
				{
					pkg = basePackage;
				}
				break;
				
			case State.LoginUI:
				className = "LoginUI";
				break;

			case State.HttpUI:
				className = "HttpUI";
				break;

			case State.MenuUI:
				className = "MenuUI";
				break;

			case State.ManifestListUI:
				className = "ManifestListUI";
				break;

			case State.CreateManifestUI:
				className = "CreateManifestUI";
				break;

			case State.CloseManifestUI:
				className = "CloseManifestUI";
				break;

			case State.ArriveLocationUI:
				className = "ArriveLocationUI";
				break;

			case State.DepartLocationUI:
				className = "DepartLocationUI";
				break;

			case State.StopListUI:
				className = "StopListUI";
				break;

			case State.StopDetailListUI:
				className = "StopDetailListUI";
				break;

			case State.StopDetailUI:
				className = "StopDetailUI";
				break;

			case State.ScanOnOffUI:
				className = "ScanOnOffUI";
				break;

			case State.AddPieceUI:
				className = "AddPieceUI";
				break;

			case State.PieceListUI:
				className = "PieceListUI";
				break;

			case State.PieceDetailUI:
				className = "PieceDetailUI";
				break;

			case State.ChooseStopCompleteUI:
				className = "ChooseStopCompleteUI";
				break;

			case State.PodUI:
				className = "PodUI";
				break;

			case State.LateReasonUI:
				className = "LateReasonUI";
				break;

			case State.CodUI:
				className = "CodUI";
				break;

			case State.SignatureCaptureUI:
				className = "SignatureCaptureUI";
				break;

			case State.MessageListUI:
				className = "MessageListUI";
				break;

			case State.MessageDetailUI:
				className = "MessageDetailUI";
				break;

			case State.MessageSendUI:
				className = "MessageSendUI";
				break;

			case State.CreateEventUI:
				className = "CreateEventUI";
				break;

			case State.SelfAssignUI:
				className = "SelfAssignUI";
				break;

			case State.GpsInfoUI:
				className = "GpsInfoUI";
				break;

			case State.AcceptRejectJobsUI:
				className = "AcceptRejectJobsUI";
				break;

			case State.ChooseRejectJobsUI:
				className = "ChooseRejectJobsUI";
				break;
				
			case State.AddStopsUI:
				className = "AddStopsUI";
				break;

			case State.WebUI:
				className = "WebUI";
				break;

			case State.GetManifestsForUI:
				className = "GetManifestsForUI";
				break;
				
			case State.AdHocMenuUI:
				className = "AdHocMenuUI";
				break;

			case State.AdHocPickupUI:
				className = "AdHocPickupUI";
				break;

			case State.AdHocDeliveryUI:
				className = "AdHocDeliveryUI";
				break;

			case State.SupplementalFormUI:
				className = "SupplementalFormUI";
				break;

			case State.StopResequenceUI:
				className = "StopResequenceUI";
				break;

			case State.CameraUI:
				className = "CameraUI";
				break;

			case State.SettingsUI:
				className = "SettingsUI";
				break;

			case State.AboutUI:
				className = "AboutUI";
				break;
				
			case State.ScanDriverBadgeUI:
				className = "ScanDriverBadgeUI";
				break;

			case State.PdfUI:
				className = "PdfUI";
				break;

			case State.MapUI:
				className = "MapUI";
				break;

			case State.EulaUI:
				className = "EulaUI";
				break;

			// An unknown state ID nulls both names so getClass returns null instead of throwing.
			default:
				className = null;
				pkg = null;
				break;
		}
		
		// Lookup is by full name in the executing assembly only, e.g.
		// "com.almevan.mobile.windowsmobile.ui.MenuUI"; a class in another assembly is not found.
		Type c = getClass(pkg, className);
		
		return c;
	}

	/// <summary>
	/// Get the class object for the specified class in the specified package
	/// </summary>
	/// <param name="pkg">Fully qualified class name of package that contains desired class</param>
	/// <param name="className">Name of desired class</param>
	/// <returns>Class object for requested class or null if specified class does not exist in package or one of the parameters is null
	/// or a zero length string</returns>
	public static Type getClass(String pkg, String className)
	{
		Type c = null;
	
		if (pkg != null && className != null)
		{
			try
			{
				// "Boolean" maps to the system type because no class of that name exists under the
				// app's packages.
				if (className.Equals("Boolean"))
				{
					c = typeof(Boolean);
				}
				else
				{
					// GetType returns null rather than throwing when the name is not in this
					// assembly.
					c = System.Reflection.Assembly.GetExecutingAssembly().GetType(pkg + className);
				}
			}
			catch (Exception e)
			{
				e.printStackTrace();
				c = null;
			}
		}
		return c;
	}

	/// <summary>
	/// Utility method that raises an exception if the array of parameter types and arguments to a constructor
	/// are invalid
	/// </summary>
	/// <param name="types">Array of Class objects that specifies the parameter types of the constructor for the Class object</param>
	/// <param name="constructorArgs">Array of encapsulating Objects that are the arguments to pass to the constructor. Object.length() 
	/// must be greater than zero and Object.length() must equal types.length()
	/// </param>
	protected static void checkConstructorArgs(Type[] types, Object[] constructorArgs)
	{
		if (types == null)
		{
			throw new IllegalArgumentException("types is null");
		}
		
		if (constructorArgs == null)
		{
			throw new IllegalArgumentException("constructorArgs is null");
		}
		
		if (types.Length < 1)
		{
			throw new IllegalArgumentException("types is a zero-length array");
		}
		
		if (types.Length != (constructorArgs.Length))
		{
			throw new IllegalArgumentException("Array length mismatch: types[" + types.Length + "], constructorArgs[" + (constructorArgs.Length) 
					+ "]");
		}
		
		// The loop bound is cached in i; index is the actual counter.
		for (int i = types.Length, index = 0; index < i; index++)
		{
			if (types[index] == null)
			{
				throw new IllegalArgumentException("types[" + index + "] is null");
			}
				
			if (constructorArgs[index] == null)
			{
				throw new IllegalArgumentException("constructorArgs[" + index + "] is null");
			}
				
			// Each argument must be an instance of the matching declared type, position by
			// position.
			if (!EcUtil.isInstanceOf(types[index], constructorArgs[index]))
			{
				throw new IllegalArgumentException("Type of constructorArgs[" + index + "] is a " + constructorArgs[index].GetType().ToString() + ", should be a " 
						+ types[index].ToString());
			}
		}
	}
	
	/// <summary>
	/// Get class instance
	/// Get an instance of the class specified by the objectType parameter using the class's no-args constructor
	/// </summary>
	/// <param name="platform">Platform for which to get classname</param>
	/// <param name="objectType">Class containing encapsulating calss to construct as returned by one of the IUi.getActualClass(int platform), 
	/// IFile.getActualClass(int platform), IInput.getActualClass(Platform) methods</param>
	/// <returns>Instance of a class which may be cast to one of the encapsulation classes: IUi, IFile, IInput</returns>
	public static Object getInstance(int platform, Type objectType)
	{
		return getInstance(platform, objectType, null);
	}

    public static Object getInstance(int platform, Type objectType, Object[] constructorArgs)
    {
        String className = null;
        String pkg = getPackage(platform);
        Object o = null;
        bool bIsRegExp = false;
        Type c;

        // RegExp ignores any constructor arguments because its platform class is built with the
        // no-args constructor.
        if (objectType == Types.IRegularExpression_t)
        {
            className = "RegExp";
            bIsRegExp = true;
            constructorArgs = null;
        }
        else if (objectType == Types.IFile_t)
        {
            // Files are built by FileWrapper directly, so o is already set and the reflection step
            // below is skipped.
            o = FileWrapper.getInstance(constructorArgs);
        }

        // The class name becomes "RegExp" plus a platform suffix, e.g. "RegExpWindowsMobile" in
        // the "windowsmobile." package.
        if (bIsRegExp && className != null)
        {
            switch (platform)
            {
                case EcPlatform.MIDP:
                    className += "MIDP";
                    break;

                case EcPlatform.ANDROID:
                    className += "Android";
                    break;

                case EcPlatform.WINDOWS_MOBILE:
                    className += "WindowsMobile";
                    break;

                case EcPlatform.IOS:
                    className += "IOS";
                    break;

                case EcPlatform.WINDOWS_PHONE:
                    className += "WindowsPhone";
                    break;

                default:
                    throw new IllegalArgumentException(EcUtil.getClassName(objectType) +
                            " is not implemented for platform " + ApplicationData.getPlatformName(platform));
            }
        }

        // Any other objectType leaves className null, so null is returned.
        if (o == null && pkg != null && className != null)
        {

            /**
            *  Create/Define a System.Type type 'T'.
            */
            c = System.Reflection.Assembly.GetExecutingAssembly().GetType(pkg + className);

            /**
            *  Create an instance of this ecMobile type.
            */
            o = Activator.CreateInstance(c);
        }
        return o;
    }

	/// <summary>
	/// Wraps the specified object to encapsulate it in an instance of the specified Type, for example specifying TextField.class as the 
	/// second parameter returns an instance of TextFieldWrapper
	/// </summary>
	/// <param name="platform">ID of platform for which to create instance</param>
	/// <param name="objectType">The class to wrap and construct, represented as a Class object, as returned by one of the IUi.getActualClass(),
	/// IFile.getActualClass(), IInput.getActualClass() or IInputConnection.getActualClass() methods</param>
	/// <param name="objectToWrap">Object instantiated elsewhere that is typically platform-specific, such as the TextFieldWrapper class in 
	/// Android that holds a reference to an EditText instance</param>
	/// <returns>Instance of a class which may be cast to one of the following encapsulation classes: ITextField, ILabel, IFile, IInput, 
	/// IInputConnection</returns>
	public static Object wrap(int platform, Type objectType, Object objectToWrap)
	{
		Object o = null;
		String className;
		String pkg = getUIPackage(platform);
		Type c;
		
		if (objectType == Types.ITextField_t)
		{
			className = "TextFieldWrapper";
		}
		else if (objectType == Types.IChoiceBox_t)
		{
			className = "ChoiceBoxWrapper";
		}
		else if (objectType == Types.ILabel_t)
		{
			className = "LabelWrapper";
		}
		else if (objectType == Types.IFile_t)
		{
			className = "FileWrapper";
			
			// The package for FileWrapper depends on the platform, overriding the ui package.
			switch (platform)
			{
				case EcPlatform.MIDP:
				case EcPlatform.ANDROID:
					pkg = getPackage(platform);
					break;
				
				case EcPlatform.WINDOWS_MOBILE:
                case EcPlatform.IOS:
                    // A non-generated class of this name exists for these platforms
					pkg = "com.almevan.compatibility.java.";
					break;
                case EcPlatform.WINDOWS_PHONE:
                    pkg = "com.almevan.mobile.windowsPhone.";
                    break;
				// Any other platform keeps the ui package.
				default:
					break;
			}
		}
		else
		{
			className = null;
		}
		
		if (pkg != null && className != null)
		{
			try
			{
				/**
				 *  Create/Define a System.Type type 'T'.
				 */				
				c = System.Reflection.Assembly.GetExecutingAssembly().GetType(pkg + className);

				/**
				 *  Create an instance of this almeVan Mobile type.
				 */
				o = Activator.CreateInstance(c);
				
				// Every wrapper class must implement IWrapper; a failed cast, a missing type or a
				// rejected object all end in the catch and return null.
				IWrapper wrapper = (IWrapper) o;
				wrapper.setWrappedObject(objectToWrap);
			}
			catch (Exception e)
			{
				e.printStackTrace();
				o = null;
			}
		}
		return o;
    }
}
}
