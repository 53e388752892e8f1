// Placeholder: the XNA stand-in (stubs/Xna) keeps the parameters and techniques that the game sets
// on this effect and draws no 3D, so no shader code is compiled from this file.
