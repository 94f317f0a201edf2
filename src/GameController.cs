using UnityEngine;

public class GameController : MonoBehaviour
{
  /*******
  Scene indexes
  ---------
  0 - main menu
  1 - level 1
  2 - level 2... etc.
  ********/

  public void StartGame()
  {
    // Index 1 is the first level, per the scene table above.
    Application.LoadLevel(1);
  }

  public void QuitGame()
  {
    Application.Quit();
  }
}
