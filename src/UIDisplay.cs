/*
 * Mirrors the player's MechData onto three UI bars. Start caches the data component and the bar
 * images, and Update then sets each bar's fill to current over maximum every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDisplay : MonoBehaviour
{
    [SerializeField] private GameObject playerObject;
    private MechData mechData;

    [SerializeField] private GameObject healthBar;
    private Image healthBarImage;

    [SerializeField] private GameObject weaponsBar;
    private Image weaponsBarImage;

    [SerializeField] private GameObject mobilityBar;
    private Image mobilityBarImage;

    private void Start()
    {
        mechData = playerObject.GetComponent<MechData>();

        // The images are located by these exact scene object names, so each object must exist when
        // Start runs.
        healthBarImage = GameObject.Find("Health Bar").GetComponent<Image>();
        weaponsBarImage = GameObject.Find("Weapons Bar").GetComponent<Image>();
        mobilityBarImage = GameObject.Find("Mobility Bar").GetComponent<Image>();
    }

    private void Update()
    {
        healthBarImage.fillAmount = mechData.currentHealth / mechData.maxHealth;
        weaponsBarImage.fillAmount = mechData.currentWeapons / mechData.maxWeapons;
        mobilityBarImage.fillAmount = mechData.currentMobility / mechData.maxMobility;
    }
}
