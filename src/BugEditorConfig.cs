/*
 * A ScriptableObject that holds the defaults for a new bug's fields, with one lazily created
 * in-memory instance returned by config. The constructor sets the reporter to the OS user name,
 * and defaultFixSource is rebuilt on every read as "<machine name> yyyy-MM-dd HH:mm" in local
 * time.
 */
using UnityEngine;

[System.Serializable]
public class BugEditorConfig : ScriptableObject
{
  public ProjectDeveloper defaultDeveloper;
  public ProjectFixer defaultFixer;
  public string defaultReporter;
  public ProjectFixer defaultAcceptResponsible;
  public ProjectFixer defaultFixResponsible;
  public ProjectFixer defaultResolutionResponsible;

  [System.NonSerialized]
  private static BugEditorConfig _config;

  public BugEditorConfig()
  {
    defaultReporter = System.Environment.UserName;
  }

  public string defaultFixSource
  {
      get
      {
          return new System.Text.StringBuilder()
              .Append(System.Environment.MachineName)
              .Append(" ")
              .Append(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"))
              .ToString();
      }
  }

  public static BugEditorConfig config
  {
    get
    {
            // Unity's overloaded bool check is false for a null or destroyed object, so a
            // destroyed instance is recreated; it is built with CreateInstance and not loaded from
            // an asset.
            if (!_config)
            {
              _config = ScriptableObject.CreateInstance<BugEditorConfig>();
            }
        return _config;
    }
  }
}
