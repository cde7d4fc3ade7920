using System;
using System.IO;
using UnityEngine;

// Runs a test's body as a fresh launch of the app: a new AppDomain, so statics and singletons are
// as at launch, started by the player on the given data folder. A failure's message comes back
// across the boundary.
public static class Launch
{
    /// <summary>
    /// The delegate's target crosses into the new domain, so this class must be serializable.
    /// </summary>
    [Serializable]
    class Body
    {
        public string dataPath;
        public CrossAppDomainDelegate body;

        public void Go()
        {
            try
            {
                // StartLog is set inside the launched domain, so each launch sees only its own
                // start log.
                StartLog = Player.Start(dataPath);
                body();
            }
            catch (Exception e)
            {
                // Only the text crosses back, which avoids marshaling the exception itself.
                AppDomain.CurrentDomain.SetData("failure", e.ToString());
            }
        }
    }

    // What the splash and the title logged while the app started.
    public static string StartLog;

    public static string NewData()
    {
        // Every call gets a new folder, so Fresh launches never see each other's saves.
        return Path.Combine(Path.GetTempPath(), "clothinglovers-" + Guid.NewGuid().ToString("N"));
    }

    public static void Run(string dataPath, CrossAppDomainDelegate body)
    {
        // The current setup is reused so the new domain resolves the same assemblies.
        var domain = AppDomain.CreateDomain("launch", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.DoCallBack(new Body { dataPath = dataPath, body = body }.Go);
            // The failure must be read before the domain is unloaded in finally.
            var failure = (string)domain.GetData("failure");
            if (failure != null)
            {
                throw new Exception(failure);
            }
        }
        finally
        {
            // The domain is unloaded even when the body fails, so no launch outlives its test.
            AppDomain.Unload(domain);
        }
    }

    public static void Fresh(CrossAppDomainDelegate body)
    {
        Run(NewData(), body);
    }

    // Runs the player's commands in turn and returns all that they logged and printed.
    public static string Do(params string[] commands)
    {
        var output = "";
        foreach (var command in commands)
        {
            // Each command's output ends with a newline, so a result can be matched across command
            // boundaries.
            output += Player.Run(command) + "\n";
        }
        return output;
    }
}
