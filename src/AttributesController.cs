/*
 * Builds a scrolling form of patient fields inside the Content panel and turns the entered values
 * into a DynamicFolder. Start places two name rows, then one row per numeric name and one per
 * alphabetic name held in the name lists. loadAttributes fills those lists from a ListAttribut and
 * updateAttributs copies them back, so setListAttributDatabase and loadAttributes have to run
 * before Start for stored attributes to get rows. Each new row goes through addAttribut, which
 * restacks every row. createDynamicFolder checks all rows and gives null unless each one is valid.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class Attribut
{
    public string name;
    public string value;

    public Attribut(string name, string value)
    {
        this.name = name;
        this.value = value;
    }

    public string ToSTring()
    {
        return JsonUtility.ToJson(this);
    }
}
public class AttributesController : MonoBehaviour
{
    /// <summary>
    /// Rise once per addAttributAlpha or addAttributNum call, even when the name was already
    /// listed; cpt starts at 1 and rises with both.
    /// </summary>
    private int nbAttributAlpha;
    private int nbAttributNum;
    private int nbAttributChoix;
    private int cpt = 1;

    private NameController nameController;
    private NameController firstNameController;

    /// <summary>
    /// Name lists and crypted-flag lists are parallel: index i of listNomAttributAlpha goes with
    /// index i of listCryptedAlpha. Start reads both at the same i, so each pair must keep equal
    /// lengths.
    /// </summary>
    private List<string> listNomAttributAlpha = new List<string>();
    private List<string> listNomAttributNum = new List<string>();
    private List<bool> listCryptedAlpha = new List<bool>();
    private List<bool> listCryptedNum = new List<bool>();
    /// <summary>
    /// Every row's RectTransform, name rows first, in the order added; the index fixes the row's
    /// vertical slot.
    /// </summary>
    private List<RectTransform> listAttribut = new List<RectTransform>();
    /// <summary>
    /// One view per on-screen attribute row; createDynamicFolder and initialize walk these lists,
    /// not the name lists.
    /// </summary>
    private List<ViewAttributAlpha> listAttributAlpha = new List<ViewAttributAlpha>();
    private List<ViewAttributNum> listAttributNum = new List<ViewAttributNum>();

    public GameObject attributAlphaGO;
    public GameObject attributNumGO;
    public RectTransform Content;
    public GameObject attributName;
    /// <summary>
    /// Must be set through setListAttributDatabase before loadAttributes, updateAttributs or
    /// getListAttributDatabase, which all dereference it.
    /// </summary>
    private ListAttribut listAttributDatabase;

    // Use this for initialization
    void Start()
    {

        //Creation du controlleur de nom
        GameObject nameField = Instantiate(attributName);
        // The two fixed name rows are added first, so they take the top two slots.
        nameController = nameField.GetComponent<NameController>();
        nameField.transform.SetParent(Content.transform, false);
        nameController.setName("Nom :");
        nameController.setCrypted(true);
        addAttribut(nameField);

        GameObject firstNameField = Instantiate(attributName);
        firstNameField.transform.SetParent(Content.transform, false);
        firstNameController = firstNameField.GetComponent<NameController>();
        firstNameController.setCrypted(true);
        firstNameController.setName("Prenom :");
        addAttribut(firstNameField);
        // Numeric rows are created before alphabetic ones, so every numeric attribute sits above
        // the alphabetic ones. Replaying a listed name does not add it to the list again, because
        // the add methods skip names already present.
        for (int i = 0; i < listNomAttributNum.Count; i++)
        {
            addAttributNum(listNomAttributNum[i],listCryptedNum[i]);
        }

        for (int i = 0; i < listNomAttributAlpha.Count; i++)
        {
            addAttributAlpha(listNomAttributAlpha[i],listCryptedAlpha[i]);
        }
    }

    //verifie que le nom est déjà utilisé pour un attribut
    public bool nameExist(string name)
    {
        // "Nom" and "Prenom" count as taken because Start builds rows for them. The comparisons
        // are exact and case-sensitive, so a label such as "Nom :" is not matched.
        if (name.Equals("Nom") || name.Equals("Prenom"))
        {
            return true;
        }
        for (int i = 0; i < listNomAttributAlpha.Count; i++)
        {
            if (name.Equals(listNomAttributAlpha[i]))
            {
                return true;
            }
        }

        for (int i = 0; i < listNomAttributNum.Count; i++)
        {
            if (name.Equals(listNomAttributNum[i]))
            {
                return true;
            }
        }
        return false;
    }

    //Ajout d'un attribut alphabétique
    public void addAttributAlpha(string name, bool crypted)
    {
		nbAttributAlpha++;
        cpt++;
        // Only a new name is recorded, so Start replaying the lists adds no duplicates; a repeated
        // name still gets its own view and row.
        if (!listNomAttributAlpha.Contains(name))
        {
            listNomAttributAlpha.Add(name);
            listCryptedAlpha.Add(crypted);
        }
        GameObject attributAlpha = Instantiate(attributAlphaGO);
        ViewAttributAlpha view = attributAlpha.GetComponent<ViewAttributAlpha>();
        listAttributAlpha.Add(view);
        view.attributName.text = name + " :";
        view.setCrypted(crypted);
        attributAlpha.transform.SetParent(Content.transform, false);
        addAttribut(attributAlpha);
    }

    //Ajout d'un attribut numérique
    public void addAttributNum(string name, bool crypted)
    {
        nbAttributNum++;
        cpt++;
        if (!listNomAttributNum.Contains(name))
        {
            listNomAttributNum.Add(name);
            listCryptedNum.Add(crypted);
        }
        GameObject attributNum = Instantiate(attributNumGO);
        ViewAttributNum view = attributNum.GetComponent<ViewAttributNum>();
        listAttributNum.Add(view);
        view.setCrypted(crypted);
        view.attributName.text = name + " :";
        attributNum.transform.SetParent(Content.transform, false);
        addAttribut(attributNum);
    }

    //ajout d'un nouvel element dans le content le l'écran
    public void addAttribut(GameObject attribut)
    {
        RectTransform attributRect = attribut.GetComponent<RectTransform>();
        listAttribut.Add(attributRect);
        RectTransform contentRect = Content.GetComponent<RectTransform>();
        // Content grows by 43 units per row before the anchors are recomputed, because each anchor
        // divides by the new height.
        contentRect.sizeDelta += new Vector2(0, 43f);
        for (int i = 0; i < listAttribut.Count; i++)
        {
            // Row i gets a point anchor at y = 1.015 - (i+1)*41/height. With a height of 86 after
            // the increase, row 0 lands at 1.015 - 41/86 ≈ 0.538 and row 1 at 1.015 - 82/86 ≈
            // 0.062, so every earlier row moves as Content grows.
            listAttribut[i].anchorMax = new Vector2(0.5f, 1.015f - (i + 1) * 41f / contentRect.sizeDelta.y);
            listAttribut[i].anchorMin = new Vector2(0.5f, 1.015f - (i + 1) * 41f / (contentRect.sizeDelta.y));
        }
    }

    //createDynamicFolder
    public DynamicFolder createDynamicFolder()
    {
        bool valide = true;
        // The name values are Base64 ciphertext; decrypting one and comparing the result with the
        // empty string detects a blank entry.
        if (TestChiffrage.DecryptString(nameController.getValue(), "<encryption-key>").Equals(string.Empty))
        {
            valide = false;
            nameController.activateErrorMessage();
        }

        if (TestChiffrage.DecryptString(firstNameController.getValue(), "<encryption-key>").Equals(string.Empty))
        {
            valide = false;
            firstNameController.activateErrorMessage();
        }
        // The folder gets the name values still encrypted. The loops below keep going after a
        // failure, so every invalid row shows its error at once, and the folder is dropped at the
        // end if any check failed.
        DynamicFolder folder = new DynamicFolder(nameController.getValue(), firstNameController.getValue());
        for (int i = 0; i < listAttributAlpha.Count; i++)
        {
            if (!listAttributAlpha[i].getValid())
            {
                listAttributAlpha[i].activateErrorMessage();
                valide = false;
            }
            folder.addAttribut(listAttributAlpha[i].getName(), listAttributAlpha[i].getValue());
        }

        for (int i = 0; i < listAttributNum.Count; i++)
        {
            if (!listAttributNum[i].getValid())
            {
                listAttributNum[i].activateErrorMessage();
                valide = false;
            }
            folder.addAttribut(listAttributNum[i].getName(), listAttributNum[i].getValue());
        }

        if (valide)
        {
            return folder;
        }
        return null;
    }

    //Initialisations des attributs
    public void initialize()
    {
        // Resets the two name rows and every attribute view; the name lists and the database are
        // left unchanged.
        nameController.initialize();
        firstNameController.initialize();

        for (int i = 0; i < listAttributAlpha.Count; i++)
        {
            listAttributAlpha[i].initialize();
        }

        for (int i = 0; i < listAttributNum.Count; i++)
        {
            listAttributNum[i].initialize();
        }
    }

    //Chargement des attributs depuis la database
    public void loadAttributes()
    {
        // Replaces all four lists with fresh copies of the stored arrays. It neither creates nor
        // removes rows; only Start turns these lists into rows.
        listNomAttributAlpha = new List<string>();
        listNomAttributNum = new List<string>();
        listCryptedAlpha = new List<bool>();
        listCryptedNum = new List<bool>();
        for (int i = 0; i < listAttributDatabase.attributsAlpha.Length; i++)
        {
            listNomAttributAlpha.Add(listAttributDatabase.attributsAlpha[i]);
        }

        for (int i = 0; i < listAttributDatabase.attributsNum.Length; i++)
        {
            listNomAttributNum.Add(listAttributDatabase.attributsNum[i]);
        }

        for (int i = 0; i < listAttributDatabase.attributAlphaCrypted.Length; i++)
        {
            listCryptedAlpha.Add(listAttributDatabase.attributAlphaCrypted[i]);
        }

        for (int i = 0; i < listAttributDatabase.attributNumCrypted.Length; i++)
        {
            listCryptedNum.Add(listAttributDatabase.attributNumCrypted[i]);
        }
    }

    //DataBase
    public void setListAttributDatabase(ListAttribut listAttribut)
    {
        this.listAttributDatabase = listAttribut;
    }

    public ListAttribut getListAttributDatabase()
    {
        // Syncs first, so the caller sees names added since loadAttributes.
        updateAttributs();
        return this.listAttributDatabase;
    }

    public void updateAttributs()
    {
        // ToArray takes snapshots; later additions reach the database only on the next call.
        this.listAttributDatabase.attributsAlpha = listNomAttributAlpha.ToArray();
        this.listAttributDatabase.attributsNum = listNomAttributNum.ToArray();
        this.listAttributDatabase.attributAlphaCrypted = listCryptedAlpha.ToArray();
        this.listAttributDatabase.attributNumCrypted = listCryptedNum.ToArray();
    }


}
