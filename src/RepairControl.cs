/*
 * Runs the repair view: shows the cube for the current mode and turns it while the secondary
 * button is held. A primary click that hits a Socket-tagged object within 100 units takes out that
 * socket's insert.
 */
using UnityEngine;

public class RepairControl : MonoBehaviour
{
    /// <summary>
    /// SetRepairMode casts its int to this enum and also uses it as an index into repairCubes, so
    /// cube n must belong to value n.
    /// </summary>
    public enum RepairModes
    {
        health,
        stamina,
        ammo
    }

    public RepairModes repairMode;
    public Vector3 dragStart;
    [SerializeField]
    private Transform cube;

    [SerializeField]
    private Camera repairCamera;

    [SerializeField]
    private float damper = 0.2f;

    [SerializeField]
    private GameObject[] repairCubes;

    private void Start()
    {
        SetRepairMode(0);
    }

    public void SetRepairMode(int mode)
    {
        repairMode = (RepairModes)mode;
        for (int i = 0; i < repairCubes.Length; i++)
        {
            repairCubes[i].SetActive(false);
        }
        cube = repairCubes[mode].transform;
        cube.gameObject.SetActive(true);
    }

    public Vector3 adjustedMousePos;

    // Update is called once per frame
    void Update()
    {
        adjustedMousePos = Input.mousePosition;
        float mousePosX = Input.mousePosition.x;
        // Axes are swapped, so moving the mouse up turns the cube around x and moving right turns
        // it around negative y.
        adjustedMousePos.x = adjustedMousePos.y;
        adjustedMousePos.y = -mousePosX;
        if (Input.GetButtonDown("Fire2"))
        {
            dragStart = adjustedMousePos;
        }
        if (Input.GetButton("Fire2"))
        {
            // The turn comes from the offset to the drag start, not from per-frame motion: holding
            // 10 pixels right of the start with damper 0.2 keeps turning about 2 degrees each
            // frame.
            cube.Rotate(cube.InverseTransformDirection(adjustedMousePos-dragStart) * damper);
        }
        RaycastHit hit;
        Ray ray = repairCamera.ScreenPointToRay(Input.mousePosition);

        if (Input.GetButtonDown("Fire1") && Physics.Raycast(ray, out hit, 100))
        {
            print(hit.transform.name);
            if (hit.transform.tag == "Socket")
            {
                Socket socket = hit.transform.GetComponent<Socket>();
                if (socket.insert != null)
                {
                    Transform insert = socket.insert;
                    // Sent by name, so it reaches Disconnect on the socket and any sibling
                    // component with that method; it gives the part back and clears the order slot.
                    socket.SendMessage("Disconnect");
                    socket.insert = null;
                    var selectionScript = insert.GetComponent<FollowMouse>();

                    if (!selectionScript.enabled)
                    {
                        insert.parent = null;
                        insert.rotation = Quaternion.identity;
                        selectionScript.enabled = true;
                    }
                }
            }
        }
    }
}
