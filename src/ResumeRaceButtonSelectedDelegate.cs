/*
 * Handler signature for the resume-race button, with sender and EventArgs.
 */
using System;

public delegate void ResumeRaceButtonSelectedDelegate(object sender, EventArgs eventArgs);
