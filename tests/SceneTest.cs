using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the app's scene on its own copy of the shipped data.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "tug-" + Guid.NewGuid());

    protected SceneTest()
    {
        string shipped = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(data, Path.GetRelativePath(shipped, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        ViewOption.frequence = 30;
        ViewOption.confort = 10;
        Restart();
    }

    /// <summary>Starts the program again on the same data.</summary>
    protected void Restart() => SceneBuilder.Load(data);

    /// <summary>Runs the commands; returns what the last one printed.</summary>
    protected string Run(params string[] commands)
    {
        string output = null;
        foreach (string command in commands)
            output = Host.Execute(command);
        return output;
    }

    protected string Get(string path) => Host.Execute("get " + path);

    /// <summary>Courbe with that recorded path, every sample in the stand-up phase.</summary>
    protected Courbe CurveOf(params Vector3[] points)
    {
        Courbe courbe = Script<Courbe>();
        typeof(Courbe).GetField("pos", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(courbe, new System.Collections.Generic.List<Vector3>(points));
        courbe.setTimes(1, 0, 0, 0, 0);
        return courbe;
    }

    /// <summary>The Menu object's script of that type.</summary>
    protected T Script<T>() => ((GameObject)Host.Value("MenuController.gameObject")).GetComponent<T>();

    protected string SignIn(string name = "admin", string firstName = "admin", string password = "ADMIN_PASSWORD_PLACEHOLDER") => Run(
        "call MenuController.activateSignInMedecin",
        "set ViewSignInMedecin.name.text " + name,
        "set ViewSignInMedecin.firstName.text " + firstName,
        "set ViewSignInMedecin.mp.text " + password,
        "call MenuController.loadMedecin");

    public void Dispose() => Directory.Delete(data, true);
}
