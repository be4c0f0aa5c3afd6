/*
 * Exposes metadata of the executing assembly for display, with each property reading the
 * attributes again on every access. A missing attribute yields an empty string, and an empty or
 * missing title falls back to the assembly's file name.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace DeviceMan
{
  static class tAssemblyAttributes {
    public const string ManufacturerURL = "https://vendor.example/";
    public const string InstallationURL = "https://downloads.example/software/DeviceManagerX64/DeviceManager.html";

    /// <summary>
    /// Uses the first AssemblyTitleAttribute if its title is non-empty; otherwise it returns the
    /// file name from CodeBase without its extension.
    /// </summary>
    public static string AssemblyTitle {
      get {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
        if (attributes.Length > 0) {
          AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
          if (titleAttribute.Title != "") {
            return titleAttribute.Title;
          }
        }
        return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
      }
    }

    public static string AssemblyVersion {
      get {
        return
          Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() + "." +
          Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString() + "." +
          Assembly.GetExecutingAssembly().GetName().Version.Build.ToString();
      }
    }

    public static string AssemblyDescription {
      get {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
        if (attributes.Length == 0) {
          return "";
        }
        return ((AssemblyDescriptionAttribute)attributes[0]).Description;
      }
    }

    public static string AssemblyProduct {
      get {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
        if (attributes.Length == 0) {
          return "";
        }
        return ((AssemblyProductAttribute)attributes[0]).Product;
      }
    }

    public static string AssemblyCopyright {
      get {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
        if (attributes.Length == 0) {
          return "";
        }
        return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
      }
    }

    public static string AssemblyCompany {
      get {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
        if (attributes.Length == 0) {
          return "";
        }
        return ((AssemblyCompanyAttribute)attributes[0]).Company;
      }
    }

    /// <summary>
    /// True only when both the OS and the process are 64-bit; a 32-bit process on a 64-bit OS gives
    /// false.
    /// </summary>
    public static bool Is64bitSystem {
      get {
        return Environment.Is64BitOperatingSystem && Environment.Is64BitProcess;
      }
    }
  }
}
