-- The account API's tables, with the columns that the uploader's requests name.
CREATE TABLE pic_mineraTUser (
    loginId INTEGER PRIMARY KEY AUTOINCREMENT,
    loginEmail TEXT NOT NULL UNIQUE,
    password TEXT,
    affiliateCode TEXT,
    smugmugUploader_windows INTEGER NOT NULL DEFAULT 0,
    smugmug_username_windows TEXT,
    smugmug_id_windows TEXT,
    flickr_photo_count INTEGER NOT NULL DEFAULT 0,
    flickr_video_count INTEGER NOT NULL DEFAULT 0,
    smugmug_photo_count INTEGER NOT NULL DEFAULT 0,
    smugmug_video_count INTEGER NOT NULL DEFAULT 0,
    organizer_photo_count INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE singleUploader_accountDetails (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    user_id INTEGER NOT NULL,
    flickr_pic_count_windows INTEGER NOT NULL DEFAULT 0,
    flickr_pic_count_mac INTEGER NOT NULL DEFAULT 0,
    flickr_pic_count_ios INTEGER NOT NULL DEFAULT 0,
    flickr_pic_count_android INTEGER NOT NULL DEFAULT 0,
    flickr_vid_count_windows INTEGER NOT NULL DEFAULT 0,
    flickr_vid_count_mac INTEGER NOT NULL DEFAULT 0,
    flickr_vid_count_ios INTEGER NOT NULL DEFAULT 0,
    flickr_vid_count_android INTEGER NOT NULL DEFAULT 0,
    smugmug_pic_count_windows INTEGER NOT NULL DEFAULT 0,
    smugmug_pic_count_mac INTEGER NOT NULL DEFAULT 0,
    smugmug_pic_count_ios INTEGER NOT NULL DEFAULT 0,
    smugmug_pic_count_android INTEGER NOT NULL DEFAULT 0,
    smugmug_vid_count_windows INTEGER NOT NULL DEFAULT 0,
    smugmug_vid_count_mac INTEGER NOT NULL DEFAULT 0,
    smugmug_vid_count_ios INTEGER NOT NULL DEFAULT 0,
    smugmug_vid_count_android INTEGER NOT NULL DEFAULT 0,
    organizer_pic_organized_count_windows INTEGER NOT NULL DEFAULT 0,
    monthly_quota_smugmug_windows INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE services_payments (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    loginEmail TEXT NOT NULL,
    service_type TEXT,
    service_type_name TEXT
);
CREATE TABLE uploader_Register (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    loginEmail TEXT NOT NULL,
    appName TEXT,
    platform TEXT,
    plan TEXT
);
