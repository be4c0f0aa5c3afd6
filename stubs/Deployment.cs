// Stand-in for System.Deployment.Application (ClickOnce), used by MainForm.SendReceive.Export.cs
// DoCheckUpdates. Mono's System.Deployment.dll holds no types, so the framework assembly is not referenced;
// here the program is never network-deployed, so IsNetworkDeployed is false and there is no current deployment
// to check or update.
using System;

namespace System.Deployment.Application
{
  public class ApplicationDeployment
  {
    private ApplicationDeployment() {
    }

    public static bool IsNetworkDeployed => false;

    public static ApplicationDeployment CurrentDeployment {
      get {
        throw new InvalidDeploymentException("Application identity is not set: the application is not network-deployed.");
      }
    }

    public UpdateCheckInfo CheckForDetailedUpdate() {
      throw new InvalidDeploymentException("The application is not network-deployed.");
    }

    public bool Update() {
      throw new InvalidDeploymentException("The application is not network-deployed.");
    }
  }

  public class UpdateCheckInfo
  {
    private UpdateCheckInfo() {
    }

    public bool UpdateAvailable { get; }
    public bool IsUpdateRequired { get; }
    public Version MinimumRequiredVersion { get; }
  }

  public class DeploymentDownloadException : SystemException
  {
    public DeploymentDownloadException(string AMessage) : base(AMessage) {
    }
  }

  public class InvalidDeploymentException : SystemException
  {
    public InvalidDeploymentException(string AMessage) : base(AMessage) {
    }
  }
}
