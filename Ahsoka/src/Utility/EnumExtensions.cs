using System.ComponentModel;
using System.Reflection;

namespace Ahsoka.Utility
{
  public static class EnumExtensions
  {
    /// <summary>
    /// Returns the member's DescriptionAttribute text, falling back to ToString.
    /// </summary>
    public static string GetDescription<T>(this T enumerationValue)
      where T : struct
    {
      Type type = enumerationValue.GetType();
      if (!type.IsEnum)
      {
        throw new ArgumentException("EnumerationValue must be of Enum type",
          nameof(enumerationValue));
      }

      //Tries to find a DescriptionAttribute for a potential friendly name
      //for the enum
      MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());
      // Combined flags or undefined numbers match no member, so they fall through to ToString.
      if (memberInfo is { Length: > 0 })
      {
        object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

        if (attrs is { Length: > 0 })
        {
          //Pull out the description value
          return ((DescriptionAttribute)attrs[0]).Description;
        }
      }

      //If we have no description attribute, just return the ToString of the enum
      return enumerationValue.ToString();
    }

    public static Dictionary<int, string> EnumToDictionary<T>()
    {
      if (!typeof(T).IsEnum)
      {
        throw new ArgumentException("Type must be an enum");
      }

      // Unboxing to int requires an int-backed enum. Aliased members sharing a value make
      // ToDictionary throw on the duplicate key.
      return Enum.GetValues(typeof(T)).Cast<T>().ToDictionary(t => (int)(object)t,
        t => t.ToString());
    }

    public static int EnumToInt<K>(this K value) where K : Enum
    {
      return (int)(object)value;
    }

    /// <summary>
    /// K has no enum constraint, so it must be an int-backed enum or int itself. Other types throw
    /// InvalidCastException.
    /// </summary>
    public static K IntToEnum<K>(this int value)
    {
      return (K)(object)value;
    }
  }
}
