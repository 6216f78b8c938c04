/*
 * Keeps an encrypted refresh token in the current user's registry. The property's setter encrypts
 * the string through EncryptToken and stores the bytes as the default value of a subkey under Key,
 * creating the key and subkey as needed. The getter reads that value back and passes it to
 * DecryptToken. It returns an empty string when the key or the subkey is missing.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace IxtaTix.ObjectModel
{
  public  class SparkClientLogin
  {
      private const string Key = @"Software\Classes\IxtaTix";
      private const string Subkey = "RefreshTokenByteAr";
      public static string SparkRefreshToken
      {
          get
          {
              RegistryKey rk = Registry.CurrentUser.OpenSubKey(Key,true);

              if (rk != null)
              {
                  // If the subkey exists but has no default value, the cast yields null and
                  // DecryptToken receives null.
                  return rk.GetSubKeyNames().Contains(Subkey) ? DecryptToken((byte[])rk.OpenSubKey(Subkey, false)?.GetValue(string.Empty)) : string.Empty;
              }

              return string.Empty;
          }
          set
          {
              // Encryption runs before the registry is opened, so a null value throws at
              // token.Length and nothing is written.
              byte[] refreshTokenBytes = EncryptToken(value);

              var rk = Registry.CurrentUser.OpenSubKey(Key, true) ?? Registry.CurrentUser.CreateSubKey(Key);

              if (rk != null && !rk.GetSubKeyNames().Contains(Subkey))
              {
                  using (var rk2 = rk.CreateSubKey(Subkey))
                  {
                      rk2?.SetValue(string.Empty, refreshTokenBytes);
                  }
              }
              else
              {
                  //Exist the Key
                  using (var rk2 = rk?.OpenSubKey(Subkey,true))
                  {
                      rk2?.SetValue(string.Empty, refreshTokenBytes);
                  }
              }
              
          }
      }

      public static byte[] EncryptToken(string token)
      {
          var rsaFactory = new RsaFactory();
          // DecryptToken requests the same name, which the stored bytes need in order to be read
          // back.
          var rsaCngW = rsaFactory.CreateRsaW("RefreshToken");

        try
        {
            
            int len = token.Length;
            var encryptString = rsaCngW.Protect(token);
            return encryptString;
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
      }

      public static string DecryptToken(byte[] encryptedToken)
      {
          var rsaFactory = new RsaFactory();
          var rsaCngW = rsaFactory.CreateRsaW("RefreshToken");

          try
          {
              return rsaCngW.UnProtect(encryptedToken);
          }
          catch (Exception e)
          {
              Console.WriteLine(e);
              throw;
          }
      }
    }
}
