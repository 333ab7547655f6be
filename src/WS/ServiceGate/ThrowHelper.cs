namespace Velmetia.WS.ServiceGate
{
	using System;
	using System.Xml;

	/// <summary>
	/// Repozitory of all exceptions thrown by classes in namespace
	/// </summary>
	internal static class ThrowHelper
	{
		#region Common argumets checks methods

		internal static void CheckArgumentNullOrEmpty(object value, string parameterName)
		{
			// Any object whose ToString() is empty counts as empty. The ArgumentException carries
			// parameterName as its message text.
			if (value == null)
			{
				throw new ArgumentNullException(parameterName);
			}
			else if (string.IsNullOrEmpty(value.ToString()))
			{
				throw new ArgumentException(parameterName);
			}
		}

		internal static void CheckArgumentNull(object value, string parameterName)
		{
			if (value == null)
			{
				throw new ArgumentNullException(parameterName);
			}
		}

		#endregion Common argumets checks methods

		#region Generic methods

		internal static ArgumentException ConvertFailed(
			Type fromType,
			Type toType,
			Exception innerException)
		{
			// The exception is returned, not thrown, and the caller must throw it.
			string message = string.Format("Conversion from {0} to {1} failed.", fromType.FullName, toType.FullName);
			return new ArgumentException(message, innerException);
		}

		#endregion

		internal static ServiceGateException InvalidEnumValue(Enum enumValue)
		{
			return new ServiceGateException(string.Format("Invalid value «{0}» for enum «{1}»", enumValue, enumValue.GetType().FullName));
		}

		internal static ServiceGateException InvalidStringValueForEnum<T>(string parsedEnumValue)
		{
			return new ServiceGateException(string.Format("String value «{0}» cannot be parsed to «{1}» enumeration.", parsedEnumValue, typeof(T).FullName));
		}

		internal static ServiceGateException ItemNotInCollection(string itemName, object itemValueNotFound)
		{
			return new ServiceGateException(string.Format("{0} «{1}» does not exist in the collection.", itemName, itemValueNotFound));
		}

		internal static ServiceGateException UnableToConvertFromNullValue(Type targetType, object sourceValue)
		{
			// A null source gets fixed placeholder text. Otherwise the message shows the value and
			// its runtime type, for example a DBNull.
			if (sourceValue == null)
				return new ServiceGateException(string.Format("Unable to convert value «{0}» to the {1} type because no default value is specified.", "<null> (null reference)", targetType));
			else
			{
				return new ServiceGateException(string.Format("Unable to convert value «{0}» ({1} type) to the {2} type because it is null or empty value and no default value is specified.", sourceValue, sourceValue.GetType(), targetType));
			}
		}

		/// <summary>
		/// Create exception with "a unexpected value of the attribute has been found in the XML document" message
		/// </summary>
		/// <param name="unexpectedAttributeValue">The value of unexpected attribute.</param>
		/// <param name="attributeName">The name of the attribute.</param>
		/// <param name="expectedAttributeValues">The expected attribute values.</param>
		/// <returns>Instance of ServiceGateException exception</returns>
		internal static ServiceGateException UnexpectedAttributeValue(string unexpectedAttributeValue, string attributeName, params string[] expectedAttributeValues)
		{
			// A null or empty attribute name is shown as "[unknown]". One expected value uses the
			// singular form, and several are joined with ", ", for example «A, B». A null array
			// adds nothing, while an empty array adds «» with the plural form.
			if (string.IsNullOrEmpty(attributeName)) attributeName = "[unknown]";
			string message = string.Format("Unexpected value «{0}» of «{1}» attribute found when reading XML message.", unexpectedAttributeValue, attributeName);
			if (expectedAttributeValues != null)
			{
				if (expectedAttributeValues.Length == 1)
				{
					message = message + " " + string.Format("«{0}» attribute value expected.", expectedAttributeValues[0]);
				}
				else
				{
					message = message + " " + string.Format("«{0}» attribute values expected.", string.Join(", ", expectedAttributeValues));
				}
			}
			message = message + " " + "Please check XML message structure.";

			return new ServiceGateException(message);
		}

		/// <summary>
		/// Skips unexpected element found
		/// </summary>
		/// <param name="readerWithUnexpectedElement">Reader at the position on unexpected element name.</param>
		/// <param name="expectedElementNames">The names of the expected elements, if there are any.</param>
		internal static void UnexpectedElement(XmlReader readerWithUnexpectedElement, params string[] expectedElementNames)
		{
			// This only skips the element and throws nothing. Reading goes on at the next sibling
			// or at the parent's closing tag.
			if (readerWithUnexpectedElement == null) throw new ArgumentNullException(nameof(readerWithUnexpectedElement));
			XmlReadingSupport.SkipCurrentElement(readerWithUnexpectedElement);
		}

		/// <summary>
		/// Create exception with "no child element found in the expected element" message
		/// </summary>
		/// <param name="expectedElementNames">The names of the expected element, if there are any.</param>
		/// <returns>Instance of ServiceGateException exception</returns>
		internal static ServiceGateException NoChildElementFound(params string[] expectedElementNames)
		{
			string message = "No child element found when reading XML message.";
			// The expected names follow the same singular and plural rule as
			// UnexpectedAttributeValue.
			if (expectedElementNames != null)
			{
				if (expectedElementNames.Length == 1)
				{
					message = message + " " + string.Format("«{0}» element expected.", expectedElementNames[0]);
				}
				else
				{
					message = message + " " + string.Format("«{0}» elements expected.", string.Join(", ", expectedElementNames));
				}
			}
			message = message + " " + "Please check XML message structure.";

			return new ServiceGateException(message);
		}

		#region Inner exception message formatting

		/// <summary>
		/// Builds message of the exception including messages of all its inner exceptions.
		/// </summary>
		/// <param name="e">Current execption which stack trace is building.</param>
		/// <param name="includingStackTrace">If StackTrace property should be included (not included by default).</param>
		/// <returns>String with complete text of exception (with complete stack).</returns>
		public static string BuildExceptionString(this Exception e, bool includingStackTrace = false)
		{
			// Recurses over inner exceptions and closes each with an end marker, so the markers
			// appear in reverse order of nesting. For example, "A" wrapping "B" gives
			// "System.Exception: A ---> System.InvalidOperationException: B", then a newline and
			// the marker.
			if (e == null) throw new ArgumentNullException(nameof(e));
			string s;
			string eType = e.GetType().FullName;

			if (string.IsNullOrEmpty(e.Message))
			{
				// With an empty message, only the type name is output and the stack trace is
				// omitted even when it is requested.
				s = eType;
			}
			else
			{
				s = eType + ": " + e.Message + (includingStackTrace ? " StackTrace: «" + (e.StackTrace ?? string.Empty) + "»" : string.Empty);
			}

			if (e.InnerException != null)
			{
				string endMarker = "--- End of inner exception stack trace ---";
				s = s + " ---> " + BuildExceptionString(e.InnerException, includingStackTrace) + Environment.NewLine + "   " + endMarker;
			}

			return s;
		}
		#endregion Inner exception message formatting
	}
}
