using System;

[Serializable]
public class MyApp
{
    public string Name;
    public string IconName;
    public string AndroidUrl;
}

// JsonUtility cannot read a bare array: MyApps.json holds { "Apps": [...] }
[Serializable]
public class MyAppMaster
{
    public MyApp[] Apps;
}
