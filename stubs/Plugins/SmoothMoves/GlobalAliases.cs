// Stand-in for the SmoothMoves bone-animation plug-in: two scripts (Bubble.cs, FactsBubble.cs)
// name BoneAnimation without importing its namespace; this alias makes the name visible to them.
global using BoneAnimation = SmoothMoves.BoneAnimation;
