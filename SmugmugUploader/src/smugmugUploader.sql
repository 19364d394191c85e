-- The local database's schema: run by mineraSqliteHelper.createDatabaseIfMissing when the
-- program starts without smugmugUploader.sqlite. isPaused and uploadSubFolder are BOOLEAN, so
-- they are read back as False/True.
CREATE TABLE userInfo (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    mac_id TEXT,
    platform TEXT,
    loginEmail TEXT,
    userInfo_Ts DATETIME DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE folderAndAccountInfo (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    folderOrAccount TEXT,
    folderOrUserName TEXT,
    folderFullPath TEXT,
    userAccountId TEXT,
    token TEXT,
    token_secret TEXT,
    isPaused BOOLEAN DEFAULT 0,
    uploadSubFolder BOOLEAN DEFAULT 0
);

CREATE TABLE uploadStatus (
    filePath TEXT,
    uploadedInFolder TEXT,
    userId TEXT,
    photoId TEXT,
    photosetId TEXT,
    checksumT TEXT,
    folderFullPath TEXT,
    responseIfFail TEXT,
    uploaded INTEGER DEFAULT 0,
    photoOrVideo TEXT
);

CREATE TABLE subFolderPath (
    fullPathSubFolder TEXT,
    parentFolderAdded TEXT
);
