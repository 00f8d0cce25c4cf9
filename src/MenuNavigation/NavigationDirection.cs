/*
 * Declares three navigation enums: four directions, two orientations, and a larger letter-coded
 * direction set that ends with ALL and NONE.
 */
namespace MenuNavigation {
  public enum NavigationDirection {
    Left,
    Up,
    Right,
    Down
  }

  public enum Orientation {
    Horizontal,
    Vertical
  }

  public enum NavigationDirectionV2 {
    N, E, W, S, NN, EE, WW, SS, NE, NW, SE, SW, NWN, NEN, ENE, ESE, SES, SWS, WSW, WNW, ALL, NONE
  }
}
