// The event and activity classes live in namespace DalsarexGame, which their callers use unqualified.
global using DalsarexGame;
