// Plain stand-in for the sign-in and saved-game service: a local player signs in at once; the cloud slot is a file.
using System.IO;
using UnityEngine;

public class GooglePlayGame : MonoBehaviour
{
    public static GooglePlayGame instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The buttons follow the sign-in state saved by an earlier start.
    /// </summary>
    void Start()
    {
        ShowButtons(DataBase.LoadDataBase.SignedIn);
    }

    /// <summary>
    /// The cloud slot's data is offered first, so the sign-in flag saved after it is kept.
    /// </summary>
    public void SignUp()
    {
        DataBase.LoadDataBase.initilize();
        if (File.Exists(CloudPath()))
        {
            DataBase.LoadDataBase.getCloudResult(File.ReadAllText(CloudPath()));
        }
        DataBase.LoadDataBase.SignedIn = true;
        DataBase.LoadDataBase.Save();
        ShowButtons(true);
    }

    public void SignOut()
    {
        DataBase.LoadDataBase.initilize();
        DataBase.LoadDataBase.SignedIn = false;
        DataBase.LoadDataBase.Save();
        ShowButtons(false);
    }

    public void SaveToCloud(string data)
    {
        File.WriteAllText(CloudPath(), data);
    }

    private void ShowButtons(bool signedIn)
    {
        MainMenu.instance.signUpBtn.SetActive(!signedIn);
        MainMenu.instance.signOutBtn.SetActive(signedIn);
    }

    private static string CloudPath()
    {
        return Path.Combine(Application.persistentDataPath, "cloud.json");
    }
}
