// Stands in for an SAP system: an ABAP system held in memory, loaded from the data file
// SapSystem.xml beside ERPConnect45.dll (or the file named by ECS_SAP_SYSTEM).
using System;
using System.Collections.Generic;
using System.Data;
using ERPConnect.BW;
using ERPConnect.Queries;

namespace ERPConnect
{
    internal class SapUser
    {
    }

    internal class SapQuery
    {
        public DataTable Execute(Query query) { throw new NotImplementedException(); }
    }

    internal class SapCube
    {
        public DataTable Execute(BWCube cube) { throw new NotImplementedException(); }
    }

    internal class SapQueryCatalog
    {
        public DataTable SearchForUserGroups(WorkSpace workSpace, string userGroupPattern) { throw new NotImplementedException(); }
        public DataTable SearchForQueries(WorkSpace workSpace, string userGroupPattern, string queryPattern, string descriptionPattern) { throw new NotImplementedException(); }
        public DataTable SearchForVariants(WorkSpace workSpace, string userGroup, string queryName) { throw new NotImplementedException(); }
    }

    internal class SapCubeCatalog
    {
        public DataTable ExecuteMdx(R3Connection connection, string mdx) { throw new NotImplementedException(); }
    }

    internal class SapSystem
    {
        public bool Unicode { get; private set; }
        public SapQueryCatalog Queries { get; private set; }
        public SapCubeCatalog Cubes { get; private set; }
        public static SapSystem Find(R3Connection connection) { throw new NotImplementedException(); }
        public SapUser Logon(R3Connection connection) { throw new NotImplementedException(); }
        public SapUser LogonWithTicket(R3Connection connection, string ticket) { throw new NotImplementedException(); }
        public RFCFunction CreateFunction(R3Connection connection, string name) { throw new NotImplementedException(); }
        public Query CreateQuery(R3Connection connection, WorkSpace workSpace, string userGroup, string queryName) { throw new NotImplementedException(); }
        public BWCube CreateBWCube(R3Connection connection, string name) { throw new NotImplementedException(); }
        public void Execute(R3Connection connection, RFCFunction function) { throw new NotImplementedException(); }
    }
}
