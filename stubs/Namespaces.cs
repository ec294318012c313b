// Stand-ins for SQLite4Unity3d (its namespace over the NuGet package sqlite-net-pcl, the same ORM, which does the work) and for namespaces that the scripts name in using lines only.
global using SQLite;

namespace SQLite4Unity3d { }

namespace Unity.VisualScripting { }

namespace DigitalRuby.RainMaker { }

namespace UnityEngine.TextCore.Text { }
