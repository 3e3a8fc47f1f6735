// Stand-in for the StrangeIoC framework: lets the views that name IEvent with only the mediation.impl import
// (directViewClick*.cs) see the dispatcher's IEvent, as they did in the original build.
global using IEvent = strange.extensions.dispatcher.eventdispatcher.api.IEvent;
