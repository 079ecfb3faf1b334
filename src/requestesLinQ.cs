/*
 * Queries over patients' DynamicFolder records: test lookup, averages of stage times, searches by
 * name or attribute, and filters of test runs by summed stage time against thresholds.
 * loadDynamicFolders copies the folder set from the MenuController on the same object into a
 * field. searchFolder, getFolder, getPosFromTest and getPatientAttribut read that field, so it has
 * to be called first, while the other aggregate methods take the folder set as a parameter. The
 * threshold methods sum the selected stages of each run in the same way, with an exclusive lower
 * bound and an inclusive upper bound.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class requestesLinQ: MonoBehaviour
{

    /// <summary>
    /// Null until loadDynamicFolders runs.
    /// </summary>
    private DynamicFolders dynamicFolders;
    private MenuController menuController;


    // Use this for initialization
    void Start()
    {
        // MenuController has to sit on the same GameObject, and Start has to run before
        // loadDynamicFolders.
        menuController = GetComponent<MenuController>();
    }

    public void loadDynamicFolders()
    {
        this.dynamicFolders = menuController.getFolders();
    }

    /// <summary>
    /// Scans every test of the folder with an exact, case-sensitive name match. The loop keeps the
    /// last match, so with duplicate names the later test wins, and null comes back when nothing
    /// matches.
    /// </summary>
    public Test getTest(string testName, DynamicFolder folder)
    {
        Test test = null;
        var query = from t in folder.tests
                        where t.name.Equals(testName)
                        select t;

        foreach (var t in query)
        {
            test = t; 
        }

        return test;
    }

    /// <summary>
    /// One value per run, in test.times order. Any stage name outside the five listed, including a
    /// misspelling, selects total.
    /// </summary>
    public List<float> getListTime(string etape, Test test)
    {
        List<float> listTime = new List<float>();
        for (int k = 0; k < test.times.Length; k++)
        {
            switch (etape)
            {
                case "standUp":
                    listTime.Add(test.times[k].standUp);
                    break;
                case "passBy31":
                    listTime.Add(test.times[k].passBy31);
                    break;
                case "turn":
                    listTime.Add(test.times[k].turn);
                    break;
                case "passBy32":
                    listTime.Add(test.times[k].passBy32);
                    break;
                case "sitDown":
                    listTime.Add(test.times[k].sitDown);
                    break;
                default:
                    listTime.Add(test.times[k].total);
                    break;
            }
        }

        return listTime;
    }

    /// <summary>
    /// Mean of one stage over the runs of one folder's test: runs of 10, 12 and 14 give 36 / 3 =
    /// 12. A missing test, or a test with no runs, gives 0, the same as a real mean of 0.
    /// </summary>
    public float getAveragePersonnal(string testName, string etape, DynamicFolder folder)
    {
        float res = 0;
        int nbTest = 0;
        Test test = getTest(testName, folder);
        if (test != null)
        {
            List<float> listTime = getListTime(etape, test);
            for (int k = 0; k < listTime.Count; k++)
            {
                res += listTime[k];
            }
            nbTest += listTime.Count;
        }
        if (nbTest != 0)
        {
            return res / nbTest;
        }

        return 0;
        
    }

    /// <summary>
    /// Pools the runs of every folder before dividing, so patients with more runs weigh more: runs
    /// of 10 and 20 in one folder and 30 in another give 60 / 3 = 20, not the mean of the folder
    /// means, 22.5.
    /// </summary>
    public float getAverage(string testName, string etape, DynamicFolders dynamicFolders)
    {
        float res = 0;
        int nbTest = 0;
        for (int i = 0; i < dynamicFolders.folders.Length; i++)
        {
            Test test = getTest(testName, dynamicFolders.folders[i]);
            if (test != null)
            {
                List<float> listTime = getListTime(etape, test);
                for (int k = 0; k < listTime.Count; k++)
                {
                    res += listTime[k];
                }
                nbTest += listTime.Count;
            }
        }
        if (nbTest != 0)
        {
            return res / nbTest;
        }

        return 0;
        
    }

    /// <summary>
    /// Decrypts each folder's name and first name and tests each for the lowercased search text as
    /// a substring; an empty search matches every folder.
    /// </summary>
    public List<DynamicFolder> searchFolder(string research)
    {
        research = research.ToLower();
        List<DynamicFolder> res = new List<DynamicFolder>();
        var query = from folder in dynamicFolders.folders
                        where TestChiffrage.DecryptString(folder.name, "<encryption-key>").Contains(research) || TestChiffrage.DecryptString(folder.firstname, "<encryption-key>").Contains(research)
                        select folder;

        foreach (var fold in query)
        {
            res.Add(fold);
        }

        return res;
    }

    /// <summary>
    /// Encryption is deterministic, so the plain names are encrypted and compared with the stored
    /// ciphertext, and no folder is decrypted. The match is exact, and the first matching folder is
    /// returned, or null if none matches.
    /// </summary>
    public DynamicFolder getFolder(string namePatient, string firstnamePatient)
    {
        var query = from folder in dynamicFolders.folders
                    where folder.name.Equals(TestChiffrage.EncryptString(namePatient, "<encryption-key>")) && folder.firstname.Equals(TestChiffrage.EncryptString(firstnamePatient, "<encryption-key>"))
                    select folder;

        foreach (var folder in query)
        {
            return folder;
        }

        return null;
    }

    /// <summary>
    /// Flattens the pos arrays of every run of the named test across all folders, in folder order.
    /// </summary>
    public List<Vector3[]> getPosFromTest(string testName)
    {
        List<Vector3[]> res = new List<Vector3[]>();
        for (int i = 0; i < dynamicFolders.folders.Length; i++)
        {
            Test test = getTest(testName, dynamicFolders.folders[i]);
            if (test != null)
            {
                for (int k = 0; k < test.times.Length; k++)
                {
                    res.Add(test.times[k].pos);
                }
            }
        }
        return res;

    }

    /// <summary>
    /// Empty list when the folder has no test of that name.
    /// </summary>
    public List<Times> getPosFromTestPersonnal(DynamicFolder folder, string testName)
    {
        List<Times> res = new List<Times>();
        Test test = getTest(testName, folder);
        if (test != null)
        {
            for (int k = 0; k < test.times.Length; k++)
            {
                res.Add(test.times[k]);
            }
        }
            

        return res;
    }


    /// <summary>
    /// For each folder and each listed test name, sums the listed stages of each run and counts the
    /// runs whose sum lies in (valMin, valMax]. With standUp 2 and turn 3 the sum is 5, which is
    /// counted for valMin 4 and valMax 5 but not for valMin 5. Stage names outside the five are
    /// ignored, a stage listed twice counts twice, and an empty stage list gives 0 for every run.
    /// The count equals the length of getPosInfSup's list for the same arguments.
    /// </summary>
    public int getNbTest(List<string> testName, List<string> etapes,float valMin, float valMax, DynamicFolders dynamicFolders)
    {
        int res = 0;
        for (int i = 0; i < dynamicFolders.folders.Length; i++)
        {
            for (int j = 0; j < testName.Count; j++)
            {
                Test test = getTest(testName[j], dynamicFolders.folders[i]);
                if (test != null)
                {
                    for (int k = 0; k < test.times.Length; k++)
                    {
                        float value = 0;
                        for (int l = 0; l < etapes.Count; l++)
                        {
                            if (etapes[l].Equals("standUp"))
                            {
                                value += test.times[k].standUp;
                            }
                            if (etapes[l].Equals("passBy31"))
                            {
                                value += test.times[k].passBy31;
                            }
                            if (etapes[l].Equals("turn"))
                            {
                                value += test.times[k].turn;
                            }
                            if (etapes[l].Equals("passBy32"))
                            {
                                value += test.times[k].passBy32;
                            }
                            if (etapes[l].Equals("sitDown"))
                            {
                                value += test.times[k].sitDown;
                            }
                        }
                        // A sum exactly equal to valMin is left out, while one equal to valMax is
                        // counted.
                        if (valMin < value && value <= valMax)
                        {
                            res++;
                        }
                        
                    }
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Largest summed stage time over all runs. It starts from 0, so with no runs, or with only
    /// sums at or below 0, it returns 0.
    /// </summary>
    public float getMax(List<string> testName, List<string> etapes, DynamicFolders folders)
    {
        float val = 0;
        for (int i = 0; i < folders.folders.Length; i++)
        {
            for (int j = 0; j < testName.Count; j++)
            {
                Test test = getTest(testName[j], folders.folders[i]);
                if (test != null)
                {
                    for (int k = 0; k < test.times.Length; k++)
                    {
                        float value = 0;
                        for (int l = 0; l < etapes.Count; l++)
                        {
                            if (etapes[l].Equals("standUp"))
                            {
                                value += test.times[k].standUp;
                            }
                            if (etapes[l].Equals("passBy31"))
                            {
                                value += test.times[k].passBy31;
                            }
                            if (etapes[l].Equals("turn"))
                            {
                                value += test.times[k].turn;
                            }
                            if (etapes[l].Equals("passBy32"))
                            {
                                value += test.times[k].passBy32;
                            }
                            if (etapes[l].Equals("sitDown"))
                            {
                                value += test.times[k].sitDown;
                            }
                        }
                        if (value > val)
                        {
                            val = value;
                        }

                    }
                }
            }
        }
        
        return val;
    }

    /// <summary>
    /// A folder is added once, when any run's sum is above valMin. The break ends only the current
    /// test's run loop; later test names are still scanned, and Contains keeps the folder from
    /// being added again.
    /// </summary>
    public List<DynamicFolder>getPatientsSup(List<string> testName, List<string> etapes, float valMin, DynamicFolders dynamicFolders)
    {
        List<DynamicFolder> res = new List<DynamicFolder>();
        for (int i = 0; i < dynamicFolders.folders.Length; i++)
        {
            for (int j = 0; j < testName.Count; j++)
            {
                Test test = getTest(testName[j], dynamicFolders.folders[i]);
                if (test != null)
                {
                    for (int k = 0; k < test.times.Length; k++)
                    {
                        float value = 0;
                        for (int l = 0; l < etapes.Count; l++)
                        {
                            if (etapes[l].Equals("standUp"))
                            {
                                value += test.times[k].standUp;
                            }
                            if (etapes[l].Equals("passBy31"))
                            {
                                value += test.times[k].passBy31;
                            }
                            if (etapes[l].Equals("turn"))
                            {
                                value += test.times[k].turn;
                            }
                            if (etapes[l].Equals("passBy32"))
                            {
                                value += test.times[k].passBy32;
                            }
                            if (etapes[l].Equals("sitDown"))
                            {
                                value += test.times[k].sitDown;
                            }
                        }
                        if (value > valMin && !res.Contains(dynamicFolders.folders[i]))
                        {
                            res.Add(dynamicFolders.folders[i]);
                            break;
                        }

                    }
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Collects every run whose sum is strictly above valMin; a test name listed twice yields its
    /// runs twice.
    /// </summary>
    public List<Times> getPosSup(List<string> testName, List<string> etapes, float valMin, DynamicFolders dynamicFolders)
    {

        List<Times> pos = new List<Times>();
        for (int i = 0; i < dynamicFolders.folders.Length; i++)
        {
            for (int j = 0; j < testName.Count; j++)
            {
                Test test = getTest(testName[j], dynamicFolders.folders[i]);
                if (test != null)
                {
                    for (int k = 0; k < test.times.Length; k++)
                    {
                        float value = 0;
                        for (int l = 0; l < etapes.Count; l++)
                        {
                            if (etapes[l].Equals("standUp"))
                            {
                                value += test.times[k].standUp;
                            }
                            if (etapes[l].Equals("passBy31"))
                            {
                                value += test.times[k].passBy31;
                            }
                            if (etapes[l].Equals("turn"))
                            {
                                value += test.times[k].turn;
                            }
                            if (etapes[l].Equals("passBy32"))
                            {
                                value += test.times[k].passBy32;
                            }
                            if (etapes[l].Equals("sitDown"))
                            {
                                value += test.times[k].sitDown;
                            }
                        }
                        if (value > valMin)
                        {
                            pos.Add(test.times[k]);
                        }

                    }
                }
            }
        }

        return pos;
    }

    /// <summary>
    /// Same scan as getPosSup with an inclusive upper bound: keeps runs whose sum is at most
    /// valMax.
    /// </summary>
    public List<Times> getPosInf(List<string> testName, List<string> etapes, float valMax, DynamicFolders dynamicFolders)
    {

        List<Times> pos = new List<Times>();
        for (int i = 0; i < dynamicFolders.folders.Length; i++)
        {
            for (int j = 0; j < testName.Count; j++)
            {
                Test test = getTest(testName[j], dynamicFolders.folders[i]);
                if (test != null)
                {
                    for (int k = 0; k < test.times.Length; k++)
                    {
                        float value = 0;
                        for (int l = 0; l < etapes.Count; l++)
                        {
                            if (etapes[l].Equals("standUp"))
                            {
                                value += test.times[k].standUp;
                            }
                            if (etapes[l].Equals("passBy31"))
                            {
                                value += test.times[k].passBy31;
                            }
                            if (etapes[l].Equals("turn"))
                            {
                                value += test.times[k].turn;
                            }
                            if (etapes[l].Equals("passBy32"))
                            {
                                value += test.times[k].passBy32;
                            }
                            if (etapes[l].Equals("sitDown"))
                            {
                                value += test.times[k].sitDown;
                            }
                        }
                        if (value <= valMax)
                        {
                            pos.Add(test.times[k]);
                        }

                    }
                }
            }
        }

        return pos;
    }

    /// <summary>
    /// Keeps runs in (valMin, valMax], the same interval getNbTest counts, so the two agree run for
    /// run.
    /// </summary>
    public List<Times> getPosInfSup(List<string> testName, List<string> etapes, float valMin, float valMax, DynamicFolders dynamicFolders)
    {

        List<Times> pos = new List<Times>();
        for (int i = 0; i < dynamicFolders.folders.Length; i++)
        {
            for (int j = 0; j < testName.Count; j++)
            {
                Test test = getTest(testName[j], dynamicFolders.folders[i]);
                if (test != null)
                {
                    for (int k = 0; k < test.times.Length; k++)
                    {
                        float value = 0;
                        for (int l = 0; l < etapes.Count; l++)
                        {
                            if (etapes[l].Equals("standUp"))
                            {
                                value += test.times[k].standUp;
                            }
                            if (etapes[l].Equals("passBy31"))
                            {
                                value += test.times[k].passBy31;
                            }
                            if (etapes[l].Equals("turn"))
                            {
                                value += test.times[k].turn;
                            }
                            if (etapes[l].Equals("passBy32"))
                            {
                                value += test.times[k].passBy32;
                            }
                            if (etapes[l].Equals("sitDown"))
                            {
                                value += test.times[k].sitDown;
                            }
                        }
                        if (valMin < value && value <= valMax)
                        {
                            pos.Add(test.times[k]);
                        }

                    }
                }
            }
        }

        return pos;
    }


    /// <summary>
    /// Mirror of getPatientsSup: a folder is added once, as soon as any run's sum is at most
    /// valMax.
    /// </summary>
    public List<DynamicFolder> getPatientsInf(List<string> testName, List<string> etapes, float valMax, DynamicFolders dynamicFolders)
    {
        List<DynamicFolder> res = new List<DynamicFolder>();
        for (int i = 0; i < dynamicFolders.folders.Length; i++)
        {
            for (int j = 0; j < testName.Count; j++)
            {
                Test test = getTest(testName[j], dynamicFolders.folders[i]);
                if (test != null)
                {
                    for (int k = 0; k < test.times.Length; k++)
                    {
                        float value = 0;
                        for (int l = 0; l < etapes.Count; l++)
                        {
                            if (etapes[l].Equals("standUp"))
                            {
                                value += test.times[k].standUp;
                            }
                            if (etapes[l].Equals("passBy31"))
                            {
                                value += test.times[k].passBy31;
                            }
                            if (etapes[l].Equals("turn"))
                            {
                                value += test.times[k].turn;
                            }
                            if (etapes[l].Equals("passBy32"))
                            {
                                value += test.times[k].passBy32;
                            }
                            if (etapes[l].Equals("sitDown"))
                            {
                                value += test.times[k].sitDown;
                            }
                        }
                        if (value <= valMax && !res.Contains(dynamicFolders.folders[i]))
                        {
                            res.Add(dynamicFolders.folders[i]);
                            break;
                        }

                    }
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Returns folders holding an attribute whose name and value both equal the arguments exactly,
    /// as stored; the break adds each folder at most once even if several attributes match.
    /// </summary>
    public List<DynamicFolder> getPatientAttribut(string attributName, string value)
    {
        List<DynamicFolder> res = new List<DynamicFolder>();
        for (int i = 0; i < dynamicFolders.folders.Length; i++)
        {
            for (int k = 0; k < dynamicFolders.folders[i].attributs.Length; k++)
            {
                if (dynamicFolders.folders[i].attributs[k].name.Equals(attributName) && dynamicFolders.folders[i].attributs[k].value.Equals(value))
                {
                    res.Add(dynamicFolders.folders[i]);
                    break;
                }
            }
        }


        return res;
    }

}
