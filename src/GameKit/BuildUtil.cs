/*
 * Reads Android signing settings from a fixed text file into a dictionary keyed by
 * AndroidBuildInfoKey. Each line of the file fills one key, in the order the keys are declared.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace GameKit{
  public static class BuildUtil {

    public enum AndroidBuildInfoKey {
      KeystoreName,
      KeystorePass,
      KeyaliasName,
      KeyaliasPass
    }

    static string androidBuildInfoPath = "/Users/builduser/jenkins/buildConfig/Android/AndroidBuildInfo";

    public static Dictionary<AndroidBuildInfoKey, string> AndroidBuildInfo()
    {
      // OpenText throws if the file does not exist.
      FileInfo fi = new FileInfo(androidBuildInfoPath);
      var info = new Dictionary<AndroidBuildInfoKey, string>();

      using (StreamReader sr = fi.OpenText()) {
        string line;
        // The first four lines fill the keys in order. Extra lines are ignored, and a shorter file
        // yields fewer entries.
        int i = 1;
        while((line = sr.ReadLine()) != null) {
          switch (i) {
          case 1:
            info.Add(AndroidBuildInfoKey.KeystoreName, line);
            break;
          case 2:
            info.Add(AndroidBuildInfoKey.KeystorePass, line);
            break;
          case 3:
            info.Add(AndroidBuildInfoKey.KeyaliasName, line);
            break;
          case 4:
            info.Add(AndroidBuildInfoKey.KeyaliasPass, line);
            break;
          default:
            break;
          }
          i++;
        }
      }

      return info;
    }

  }
}
