/*
 * Reads and updates party records by building SQL text, running it through a DataBase helper and
 * returning a DataSet, a string or an int. Each method creates its own DataBase, opens a
 * connection in a using block around its query or queries, and so shares no state with the others.
 * Values that callers pass for quoted literals go through escapeSqlValue, while condition and
 * filter strings are placed into the WHERE clause as given. Common.Settings.dbNoLockString is
 * placed after most table names. The search methods try a match by party number first and fall
 * back to a match by name.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace DataAccess
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls in any order; only
    /// updatePartyMemberNo documents a precondition on its callers.
    /// </summary>
    public class PartyDB
    {
       /// <summary>
       /// Nothing to set up, because every method opens and disposes its own connection.
       /// </summary>
       public PartyDB() {}

        #region Public functions

        /// <summary>
        /// Gets the party details by party head ID.
        /// </summary>
        /// <param name="partyHeadId">The party head Id.</param>
        /// <returns>dataset of party details</returns>
        public DataSet getPartyHeadFeatureByID(string partyHeadId)
        {
            DataBase db = new DataBase();
            DataSet ds;
            // The argument is compared with PartyMastId, and all PartyHeads columns come back;
            // zero rows means no match. A value such as it's is sent as 'it''s' by escapeSqlValue.
            string sqlString = "SELECT PartyHeads.* FROM PartyHeads  " + Common.Settings.dbNoLockString + "  WHERE PartyMastId ='" +  escapeSqlValue(partyHeadId) + "'";

            using (IDbConnection dbConnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlString);
            }
            return ds;
        }

        /// <summary>
        /// Gets the list by party no or name.
        /// </summary>
        /// <param name="typedString">The typed string.</param>
        /// <param name="filterString">The filter string.</param>
        /// <param name="partyORname">if set to <c>true</c> [party or name].</param>
        /// <returns></returns>
        public DataSet getListByPartyNoOrName(string typedString, string filterString, out string partyORname)
        {
            DataBase db = new DataBase();
            // An out parameter must be assigned on every path, so it starts empty and stays empty
            // when no search runs.
            partyORname = string.Empty;
            // When typedString is empty, no query runs and this DataSet, which has no tables, is
            // returned with partyORname empty.
            DataSet ds = new DataSet();

            string sqlString = "SELECT PartyList.MemberNo, PartyList.PartyMastId, PartyList.Name, PartyList.Pname, PartyList.Add1, PartyList.PartyNo,"
                + "PartyList.Add2, PartyList.Add3, PartyList.DoorNo, PartyList.post,PartyList.PinCode,PartyList.PanNo,PartyList.T, PartyList.MemHdPfix,PartyList.AskMem FROM PartyList  " + Common.Settings.dbNoLockString;

            using (IDbConnection dbConnection = db.GetConnection())
            {
                // A null typedString is not equal to string.Empty and enters this branch;
                // escapeSqlValue returns null, which concatenates as nothing, so the pattern
                // becomes '%'.
                if (typedString != string.Empty)
                {

                    #region First by Party No
                    // Set before the query so that a hit on party number leaves the flag at
                    // PARTYNO.
                    partyORname = "PARTYNO";

                    // filterString sits between WHERE and AND, so it must be a complete condition
                    // by itself. This is a prefix match: typing 12 sends PartyNo like '12%', and
                    // any % or _ in the typed text also acts as a LIKE wildcard, because only
                    // quotes are doubled.
                    ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlString + " WHERE " + filterString + " AND PartyList.PartyNo like '"
                         + escapeSqlValue(typedString) + "%' ORDER BY PFIX,VCNO,SFIX");
                    #endregion

                    #region then by Party name
                    // The name search runs only when the party-number search found nothing. For
                    // example, Ra matches no PartyNo, so Name like 'Ra%' is tried on the same open
                    // connection under the same filter and ordering.
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlString + " WHERE " + filterString + " AND PartyList.Name like '"
                            + escapeSqlValue(typedString) + "%' ORDER BY PFIX,VCNO,SFIX");
                        partyORname = "NAME";
                    }
                    #endregion

                    // When both searches are empty, the flag is cleared, so callers see PARTYNO,
                    // NAME or an empty string depending on which search produced rows.
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        partyORname = string.Empty;
                    }
                }
            }
            return ds;
        }

        /// <summary>
        /// Gets the list by party name.
        /// </summary>
        /// <param name="condiString">condition string "WHERE partylist.name like 'abc%'</param>
        /// <returns></returns>
        public DataSet getCustomerListByCondi(string condiString)
        {

            // condiString goes straight after the WHERE this method adds, so it should hold the
            // condition alone, for example PartyList.Name like 'abc%', with no WHERE of its own.
            string sqlString = "SELECT PartyList.MemberNo, PartyList.PartyMastId, PartyList.Name, PartyList.Pname,PartyList.Add1, PartyList.PartyNo,"
                + "PartyList.Add2, PartyList.Add3, PartyList.DoorNo,PartyList.post,PartyList.PinCode, PartyList.T,PartyList.PanNo, PartyList.MemHdPfix,PartyList.AskMem  FROM PartyList  "
                + Common.Settings.dbNoLockString + " WHERE "
                + condiString + " ORDER BY Pfix,VcNo,Sfix";

            DataBase db = new DataBase();
            DataSet ds;

            using (IDbConnection dbConnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlString);
            }
            return ds;
        }



        /// <summary>
        /// Gets ID and name by Party No Or name, its for Customer Account Master entry window.
        /// </summary>
        /// <param name="partyNoOrName">Name of the party no or.</param>
        /// <returns></returns>
        public DataSet getIdAndNameByPartyNoOrName(string partyNoOrName)
        {
            DataBase db = new DataBase();

            string sqlCommand = "SELECT PartyList.PartyMastId, PartyList.PartyNo,PartyList.Name, PartyList.MemberNo,PartyList.AskMem FROM PartyList  "
                + Common.Settings.dbNoLockString;
            DataSet ds;

            using (IDbConnection dbConnection = db.GetConnection())
            {
                // This needs an exact match on PartyNo, unlike the prefix LIKE in
                // getListByPartyNoOrName.
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlCommand + " WHERE PartyList.PartyNo ='" + escapeSqlValue(partyNoOrName) + "'");
                // This falls back to an exact Name match only when no PartyNo matched. If both
                // miss, the empty result of the name query is returned.
                if (ds.Tables[0].Rows.Count == 0)
                {

                    ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlCommand + " WHERE PartyList.Name ='" + escapeSqlValue(partyNoOrName) + "'");
               }
            }
            return ds;
         }


        /// <summary>
        /// Gets the full Party numbe by party MastID.
        /// </summary>
        /// <param name="partyMastId">The party mast id.</param>
        /// <returns></returns>
        public DataSet getPartyNoByID(string partyMastId)
        {
            DataBase db = new DataBase();
            DataSet ds;

            // Reads PartyList by id and returns the same five columns that
            // getIdAndNameByPartyNoOrName returns, so callers can treat both results alike.
            string SqlString = "SELECT PartyList.PartyMastId,PartyList.PartyNo,PartyList.Name, PartyList.MemberNo, PartyList.AskMem FROM PartyList  "
                + Common.Settings.dbNoLockString + " WHERE PartyList.PartyMastId = '" + escapeSqlValue(partyMastId) + "'";

            using (IDbConnection dbConnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, SqlString);
            }
            return ds;
        }

        /// <summary>
        /// Gets the party mast ID from party list by acmastid.
        /// </summary>
        /// <param name="acmastID">The acmast ID.</param>
        /// <returns></returns>
        public string getPartyMastIDbyAcmastID(string acmastID)
        {
            DataBase db = new DataBase();

            // Only AcMast rows with R = 0 are considered. The scalar result is the PartyMastId of
            // the first row returned.
            string sqlString = "SELECT PartyMastId FROM AcMast  " + Common.Settings.dbNoLockString + " WHERE (R = 0) AND " 
                               + " AcMastId='" + escapeSqlValue(acmastID) + "'";

           object objPartyMastID;

           using (IDbConnection dbConnection = db.GetConnection())
           {
               objPartyMastID = db.ExecuteScalar(dbConnection, CommandType.Text, sqlString );
           }
            // A null scalar gives an empty string. A DBNull value passes this check, but its
            // ToString is also an empty string, so both cases look the same to the caller.
            if ((objPartyMastID != null))
            {
                return objPartyMastID.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the party address details.
        /// </summary>
        /// <param name="partyMastID">The party mast ID.</param>
        /// <returns>dataset of party address details</returns>
        public DataSet getPartyAddressByPartymastID(string  partyMastID)
        {
            // Kept in a local because the same hint follows each of the four tables in the query.
            string noLock = Common.Settings.dbNoLockString;
            // The left joins keep the PartyAll row even when there is no PartyAddK row, OrgType or
            // OrgSalute for it, and those columns then come back null. The language test is in the
            // ON clause rather than the WHERE, so a missing translation in the trimmed setting's
            // language does not drop the party.
            string sqlString = "SELECT PartyAll.*,OrgType.Name AS OrgTypeName,OrgSalute.Name As OrgSaluteName, " +
                "PartyAddK.PartyMastKID,PartyAddK.SaluteK,PartyAddK.NameK, PartyAddK.PnameK, PartyAddK.DoorNoK," +
                "PartyAddK.Add1K,PartyAddK.Add2K, PartyAddK.Add3K, PartyAddK.PostK  " +
                "FROM  PartyAll " + noLock + " LEFT OUTER JOIN  PartyAddK " + noLock
                + " ON PartyAll.PartymastId = PartyAddK.PartymastId  AND PartyAddK.Lang ='"+ Common.Settings.generalSetting.lang.Trim() 
                + "' LEFT OUTER JOIN  OrgType " + noLock + " ON PartyAll.OrgTypeId = OrgType.OrgTypeId "
                + "LEFT OUTER JOIN  OrgSalute " + noLock + " ON PartyAll.OrgSaluteId = OrgSalute.OrgSaluteId "
                + " WHERE PartyAll.PartyMastId ='" + escapeSqlValue(partyMastID) + "'";



            DataSet ds;

            DataBase db = new DataBase();

            using (IDbConnection dbConnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlString);
            }

            return ds;

        }

        /// <summary>
        /// Gets the permanent address.
        /// </summary>
        /// <param name="condiString">The condi string.</param>
        public DataSet getPermanentAddress(string condiString)
        {
            // Adds no extra join condition, so each AddressAll row of a matched party gives its
            // own result row.
            return getFullAddress(condiString, "#PA");
        }

        /// <summary>
        /// Gets the communication address.
        /// </summary>
        /// <param name="condiString">The condi string.</param>
        public DataSet getCommunicationAddress(string condiString)
        {
            // Restricts AddressAll to the row whose AddcategoryId equals the party's ComAddressId.
            return getFullAddress(condiString, "#CA");
        }

        /// <summary>
        /// Gets the full address.
        /// </summary>
        /// <param name="condstring">The condstring.</param>
        /// <param name="addCatergory">The add catergory.</param>
        private DataSet getFullAddress(string condstring, string addCatergory)
        {
            DataBase db = new DataBase();

            // The first statement gathers account, party, address and translated-address columns
            // into the temp table #FULLADDRESS. The second statement reads that table back, so
            // both must go in one batch on one connection, since a # temp table lives only for its
            // session.
            string sqlString = " SELECT Account.pfix As AcPfix,Account.DrCr, AcSub.PartyMastId,AcSub.AcMastId, AcSub.Account, AcSub.Pfix,AcSub.Pzero, AcSub.Vcno, AcSub.Sfix,AcSub.ShortAc,"
                + " AcSub.AcSuperId, AcSub.AcActId, AcSub.AcParentId, AcSub.BalSheet,AcSub.Type, PartyAll.Pfix AS PartyNoPfix, PartyAll.Vcno As PartyNoVcno, "
                + " PartyAll.Sfix As PartyNoSfix, PartyAll.PartyNo,PartyAll.sex, PartyAll.BirthDt, PartyAll.AreaName, PartyAll.Dt, PartyAll.AreaNameK, PartyAll.VillageName,"
                + " PartyAll.PlaceNameK,PartyAll.Talukname, PartyAll.TaluknameK, PartyAll.DistrictName,PartyAll.DistrictNameK,PartyAll.StateName, PartyAll.StateNameK,"
                + " PartyAll.CountryName, PartyAll.CountryNameK,PartyAll.MemberNo, PartyAll.MemId,PartyAll.OrgTypeId,AddressAll.Name, "
                + " AddressAll.Pname,AddressAll.DoorNo, AddressAll.Add1, AddressAll.Add2, AddressAll.Add3,AddressAll.post, AddressAll.PinCode, "
                + " AddressAll.Prelation,PartyAll.ageOnOpDt,PartyAll.occupationnamek,PartyAll.OccupationName, AddressAll.salute,AddressAll.OrgSaluteId,AddressAll.OrgSaluteName, "
                + " AddressAll.OrgSaluteNameK, AddressAllK.saluteK, AddressAllK.NameK,"
                + " AddressAllK.PnameK, AddressAllK.DoorNoK, AddressAllK.Add1K, AddressAllK.Add2K, "
                + " AddressAllK.Add3K, AddressAllK.PostK  into #FULLADDRESS FROM AcSub  " + Common.Settings.dbNoLockString + "  INNER JOIN Account  " + Common.Settings.dbNoLockString + "  ON AcSub.AcParentId = Account.AcMastId "
                + " LEFT OUTER JOIN  PartyAll  " + Common.Settings.dbNoLockString + "  ON AcSub.PartyMastId = PartyAll.PartyMastId "
                + " INNER JOIN AddressAll  " + Common.Settings.dbNoLockString + "  ON PartyAll.PartyMastId = AddressAll.PartyMastId ";

            // Only #CA is tested; any other category value builds the same query as #PA. The text
            // is appended to the ON clause of the AddressAll join, not to the WHERE.
            if (addCatergory =="#CA")
            {
                sqlString = sqlString + " AND PartyAll.ComAddressId = AddressAll.AddcategoryId ";
            }

                // condstring filters the SELECT INTO. The second SELECT then adds BAL, which is
                // the sum of ACSUBSUM.bal for each sub-account under its parent, negated when DrCr
                // = 1. For example, balances of 100 and 50 give -150 with DrCr 1 and 150
                // otherwise, and ISNULL turns an account with no ACSUBSUM rows into 0.
                sqlString = sqlString + " LEFT OUTER JOIN AddressAllK  " + Common.Settings.dbNoLockString
                + "  ON AddressAll.AddressId = AddressAllK.AddressID "
                + " WHERE "+ condstring +" SELECT #FULLADDRESS.*,ISNULL(bal.bal,0) AS BAL from #FULLADDRESS "
                + " left join (select ACSUBSUM.acsubid, SUM(ACSUBSUM.bal * (CASE WHEN #FULLADDRESS.DRCR = 1 THEN -1 ELSE 1 END))  AS bal from #FULLADDRESS"
                + " inner join ACSUBSUM  " + Common.Settings.dbNoLockString + "  "
                + " on #FULLADDRESS.acmastid=ACSUBSUM.acsubid  and #FULLADDRESS.acparentid = ACSUBSUM.acmastid " 
                + " GROUP BY ACSUBSUM.ACsubID) as bal ON #FULLADDRESS.ACMASTID = BAL.ACsubID";
          //DrCr balance multiplied with -1

            DataSet ds;
            using (IDbConnection dbConnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlString);
            }
            return ds;
        }

        /// <summary>
        /// Gets the party shared field list.
        /// </summary>
        /// <param name="partyMastID">The party mast ID.</param>
        /// <returns>dataset of shared fields</returns>
        public DataSet getPartySharedFieldList(string partyMastID)
        {
            // Only PartyAdd rows with T = 0 are read. PartyAddK is joined without a language test,
            // so a party with several PartyAddK rows gives one result row for each of them, and a
            // party with none gives one row with null translated columns.
            string SqlStr = "SELECT PartyAdd.salute,PartyAdd.name,PartyAdd.prelation,PartyAdd.pname, "
                                 + "PartyAdd.doorno,PartyAdd.add1,PartyAdd.add2,PartyAdd.add3,PartyAdd.pinmastid, "
                                 + "PartyAdd.Pincode,PartyAdd.post, "
                                 + "PartyAdd.areaid,PartyAdd.villageid,PartyAdd.resphonecode,PartyAdd.resphoneno, "
                                 + "PartyAdd.officephonecode,PartyAdd.officephoneno,PartyAdd.mobilecode,PartyAdd.mobileno, "
                                 + "PartyAdd.email,PartyAdd.panno,PartyAdd.faxno,PartyAdd.sex,PartyAdd.casteid, "
                                 + "PartyAdd.occupationid,PartyAdd.designationid,PartyAdd.categoryid,PartyAdd.birthdt, "
                                 + "PartyAdd.IntroPartyId,PartyAdd.IntroName,PartyAdd.AskMem, "
                                 + "PartyAddK.namek,PartyAddK.salutek,PartyAddK.pnamek,PartyAddK.doornok, "
                                 + "PartyAddK.add1k,PartyAddK.add2k,PartyAddK.add3k,PartyAddK.postk " +
                                   " FROM PartyAdd "
                                 + "LEFT OUTER JOIN PartyAddK "
                                 + " ON PartyAdd.PartyMastId = PartyAddK.PartyMastId "

                                 + " WHERE PartyAdd.T = 0 AND "
                                 + "PartyAdd.PartyMastId ='" + escapeSqlValue(partyMastID) + "'";
            

            DataSet ds;

            DataBase db = new DataBase();

            using (IDbConnection dbConnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, SqlStr);
            }

            return ds;
        }

        /// <summary>
        /// Gets the top rec party mast ID from acmast.
        /// </summary>
        /// <param name="paraPartyMastID">The para party mast ID.</param>
        /// <returns></returns>
        public DataSet getTopRecByPartyMastID(string paraPartyMastID)
        {
            // TOP 1 limits the result to zero or one row, which shows whether any Acmast row
            // carries this PartyMastId.
            string sqlString = "SELECT TOP 1 PartyMastId FROM Acmast  " + Common.Settings.dbNoLockString+"  WHERE PartyMastId ='" + escapeSqlValue(paraPartyMastID) + "'";
            DataSet ds;
            DataBase db = new DataBase();

            using (IDbConnection dbConnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlString);
            }
            return ds;
        }

        /// <summary>
        /// Gets the party no by member no.
        /// </summary>
        /// <param name="acParentID">The ac parent ID.</param>
        /// <param name="memberNo">The member no.</param>
        /// <returns></returns>
        public string getPartyNoByMemberNo(string acParentID, string memberNo)
        {
            // The match needs both the parent account and the Account value to equal the member
            // number. If several rows match, the scalar takes the PartyNo of the first.
            string sqlString = "SELECT PartyNo FROM ShareViewAll " + Common.Settings.dbNoLockString
                +" WHERE AcParentId ='"+ escapeSqlValue(acParentID) + "' AND Account ='" + escapeSqlValue(memberNo) + "'";

            object obj = null;
            DataBase db = new DataBase();

            using (IDbConnection dbConnection = db.GetConnection())
            {
                obj = db.ExecuteScalar(dbConnection, CommandType.Text, sqlString);
            }

            if (obj != null)
            {
                return obj.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Exact PartyNo lookup in PartyList, returning an empty string when nothing is found or
        /// the scalar is null.
        /// </summary>
        public string getPartyMastIDByPartyNo(string partyNo)
        {
            string sqlString = "SELECT PartyMastId FROM PartyList " + Common.Settings.dbNoLockString
                + " WHERE PartyNo ='" + escapeSqlValue(partyNo) + "'";

            object obj;
            DataBase db = new DataBase();

            using (IDbConnection dbConnection = db.GetConnection())
            {
                obj = db.ExecuteScalar(dbConnection, CommandType.Text, sqlString);
            }

            if (obj != null)
            {
                return obj.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the list of all customers with their member details
        /// </summary>
        /// <returns></returns>
        public DataSet getCustomerListByParentID(string strParentId)
        {
            // Reads every PartyAll row with no filter. The left join gives one row for each
            // PartyMem row of a party, or a single row with null member columns, and rows are
            // ordered by VCNo and then by member Code.
            string sqlCommand = "SELECT PartyAll.PartyMastId, PartyAll.dt, PartyAll.Pfix, PartyAll.Pzero, PartyAll.Vcno, PartyAll.Sfix, " +
            " PartyAll.PartyNo, PartyAll.Name, PartyAll.Prelation, PartyAll.Pname, PartyAll.DoorNo, PartyAll.Add1, " +
            " PartyAll.Add2, PartyAll.Add3, PartyAll.post, PartyAll.PinCode, PartyAll.sex, PartyAll.MobileNo, " +
            " PartyAll.VillageName, PartyAll.AreaName,partyall.TalukName " +
            " ,PartyAll.DistrictName, " +
            " PartyMem.name AS memName,PartyMem.PhoneCode,PartyMem.PhoneNo,PartyMem.Code " +
            " FROM  PartyAll Left JOIN " +
            " PartyMem ON PartyAll.PartyMastId = PartyMem.PartyMastId  Order By PartyAll.VCNo,PartyMem.Code";

            DataSet ds;

            DataBase db = new DataBase();

            using (IDbConnection dbConnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlCommand);
            }

            return ds;
        }

        /// <summary>
        /// Gets the isExpired field value
        /// </summary>
        /// <param name="partyMastID"></param>
        /// <returns></returns>
        public int getIsExpired(string partyMastID)
        {
           // Reads IsExpired for the party id, with no R filter.
           string sqlString =" SELECT IsExpired FROM PartyMast " + Common.Settings.dbNoLockString 
               + " WHERE PartyMastID = '" + escapeSqlValue(partyMastID) + "'";

            object obj;
            DataBase db = new DataBase();

            using (IDbConnection dbConnection = db.GetConnection())
            {
                obj = db.ExecuteScalar(dbConnection, CommandType.Text, sqlString );
            }

            if (obj != null)
            {
                // The value is parsed from its text, so a stored 1 returns 1. With no row the
                // method returns 0, which looks the same as a party that is not expired.
                return int.Parse(obj.ToString());
            }           
            return 0;
        }
        /// <summary>
        /// Follows the pattern of getIsExpired but reads column T, returning its integer value, or
        /// 0 when no row is found.
        /// </summary>
        public int getIsDisabled(string partyMastID)
        {
            string sqlString = " SELECT T FROM PartyMast " + Common.Settings.dbNoLockString
                + " WHERE PartyMastID = '" + escapeSqlValue(partyMastID) + "'";

            object obj;
            DataBase db = new DataBase();

            using (IDbConnection dbConnection = db.GetConnection())
            {
                obj = db.ExecuteScalar(dbConnection, CommandType.Text, sqlString);
            }

            if (obj != null)
            {
                return int.Parse(obj.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Gets the party introducer ID
        /// </summary>
        /// <param name="partyMastiD"></param>
        /// <returns></returns>
        public string getPartyIntroducerID(string partyMastiD)
        {            
                // Only PartyMast rows with R = 0 count. A DBNull IntroPartyId turns into an empty
                // string through ToString, the same as a missing party.
                string sqlString = "SELECT IntroPartyId FROM PartyMast " + Common.Settings.dbNoLockString
                 + " WHERE R = 0 AND PartyMastId ='" + escapeSqlValue(partyMastiD) + "'";
                   

                object obj;
                DataBase db = new DataBase();

                using (IDbConnection dbConnection = db.GetConnection())
                {
                    obj = db.ExecuteScalar(dbConnection, CommandType.Text, sqlString);
                }

                if (obj != null)
                {
                    return obj.ToString();
                }
            
            return string.Empty;
        }

        /// <summary>
        /// Gets the party is disabled or expired flag
        /// </summary>
        /// <param name="partyMastID"></param>
        /// <returns></returns>
        public DataSet getPartyActiveStatus(string partyMastID)
        {
            // Fetches T and IsExpired together in one round trip, as rows rather than the single
            // ints that getIsDisabled and getIsExpired return.
            string SqlStr = "SELECT T, IsExpired FROM PartyMast" + Common.Settings.dbNoLockString 
                + " WHERE PartyMastId ='" + escapeSqlValue(partyMastID) + "'";

            DataSet ds;
            DataBase db = new DataBase();

            using (IDbConnection dbConnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, SqlStr);
            }
            return ds;
        }

        /// <summary>
        /// Returns the Remark of the first PartyNote row with R = 0 for the party, or an empty
        /// string.
        /// </summary>
        public string getPartyNote(string partyMastID)
        {
            string sqlString = "SELECT Remark FROM PartyNote " + Common.Settings.dbNoLockString
                    + " WHERE R = 0 AND PartymastId ='" + escapeSqlValue(partyMastID) + "'";

            DataBase db = new DataBase();

            object obj;

            using (IDbConnection dbConnection = db.GetConnection())
            {
                obj = db.ExecuteScalar(dbConnection, CommandType.Text, sqlString);
            }

            // Both a missing row and a stored null give an empty string.
            if (obj != null && obj != DBNull.Value)
            {
                return obj.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the stored Sex value as text, or an empty string when there is no row or the
        /// value is null.
        /// </summary>
        public string getPartySex(string partyMastID)
        {
            string SqlStr = "SELECT Sex FROM PartyMast " + Common.Settings.dbNoLockString
                 + " WHERE PartymastId ='" + escapeSqlValue(partyMastID) + "'";

            DataBase db = new DataBase();

            object obj;

            using (IDbConnection dbConnection = db.GetConnection())
            {
                obj = db.ExecuteScalar(dbConnection, CommandType.Text, SqlStr);
            }

            if (obj != null && obj != DBNull.Value)
            {
                return obj.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Updates the party mast member no
        /// Call only after save member and no issue in party mast
        /// </summary>
        /// <param name="memAcmastID"></param>
        /// <returns></returns>
        public bool updatePartyMemberNo(string memAcmastID)
        {
            AccountDB accountDB;
            string pfix,sqlString;
            bool isSuccess;

            try
            {
                #region Prepare UpdateSQL
                accountDB = new AccountDB();
                // Looks up the prefix that AccountDB returns for memAcmastID; the same value is
                // written to MemHdPfix on every updated row.
                pfix = accountDB.getAcPfix(memAcmastID);


                // UPDATE ... FROM copies member fields from each Acmast row whose AcParentId is
                // memAcmastID onto the PartyMast row with the same PartyMastId. Parties with no
                // such Acmast row are not changed.
                sqlString = "UPDATE PartyMast SET MemId = Acmast.AcmastId," +
                "MemHdID =Acmast.AcParentId,MemHdPfix ='" + escapeSqlValue(pfix)  +
                 "',MemNoPfix =Acmast.Pfix,MemNoPzero =Acmast.Pzero,MemNoVcno =Acmast.VcNo,MemNoSfix =Acmast.Sfix," +
                 "MemberNo =Acmast.Account,MemShortAc = Acmast.AccountK FROM Partymast INNER JOIN Acmast " +
                 " ON PARTYMAST.PARTYMASTID = ACMAST.Partymastid WHERE ACMAST.ACPARENTID = '" + escapeSqlValue(memAcmastID) + "'";
                #endregion

                DataBase db = new DataBase();

                using (IDbConnection dbConnection = db.GetConnection())
                {
                    db.ExecuteNonQuery(dbConnection, CommandType.Text, sqlString);
                }

                // True means no exception was raised, even when no row was updated.
                isSuccess = true;
            }
            catch
            {
                // Any exception, whether from getAcPfix, the connection or the update, is turned
                // into false, and the caller receives no details of it.
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// This function returns the SHG promoters.
        /// </summary>
        /// <returns></returns>
        public DataSet getSHGPromoters()
        {
            DataBase db = new DataBase();
            // Returns only promoters with Type = 2, R = 0 and T = 0, sorted by name for display.
            string sqlString = "SELECT ShgPromoterID, name FROM ShgPromoter " + Common.Settings.dbNoLockString
                + " WHERE Type = 2 AND (R = 0) AND (T = 0)   ORDER BY NAME";
            DataSet ds;
            using (IDbConnection dbConnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(dbConnection, CommandType.Text, sqlString);
            }
            return ds;
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so a value can be placed inside a quoted SQL literal.
        /// </summary>
        private static string escapeSqlValue(string value)
        {
            // Doubles each single quote, so it's becomes it''s inside '...'. Null stays null, and
            // callers that concatenate it get an empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
