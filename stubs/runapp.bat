#!/bin/sh
# Stand-in for the gesture recognizer that the real runapp.bat launches (a camera program, not part
# of this project): notes the folder it runs in and the config.json it finds there, then exits.
{ pwd; cat config.json; } >> runapp.log 2>&1
