/// <summary>
/// Members take implicit values from 0 in declaration order. Adding, removing or moving one shifts
/// every later value, so new keys belong at the end.
/// </summary>
public enum LanguageConstantType
{
    title_ladder,               // 挑战                                        
    /// <summary>
    /// Where a text shows %d or %s, the caller supplies one argument per placeholder, in that order
    /// and of a matching kind.
    /// </summary>
    tip_day,                    // 还有%d天                                  
    btn_ladder_shop,            // 限定商店                                    
    tip_ladder_shop,            // 每天练度点数0点刷新                                        
    tip_ladder_reward1,         // 通关异色时随机一个                                    
    tip_ladder_reward2,         // 星头环
    tip_ladder_rank,            // 积分排名
    tip_ladder_rank_num,        // 积分排名 %d                                 
    tip_ladder_score,           // 积分                                        
    tip_ladder_king,            // 成为异色兔子王，拥有图鉴上的异色兔子，异色兔子对应的异色兔子星头环        
    tip_ladder_effect,          // 解锁更简单的异色闯关难度                                       
    tip_time_limit,             // 限时                                      
    btn_ladder_use,             // 使用该主题                                   
    btn_ladder_used,            // 已使用                                       
    /// <summary>
    /// Two %d placeholders need two numbers: 3 and 5 give 3/5 进入.
    /// </summary>
    btn_ladder_enter,           // %d/%d 进入                                  
    btn_ladder_start,           // 开始                                        
    tip_ladder_level,           // 异色难度                                      
    btn_ladder_exchanged,       // 已兑换                                     
    btn_ladder_exchange,        // 欧气兑换                                       
    btn_change_char,            // 更换兔子                                   
    btn_ladderstart,            // 开始闯关                                   
    tip_sell_success,           // 出售成功                                     
    tip_carrot_error,           // 萝卜不足，无法购买                                   
    btn_level_start,            // 恭喜你解锁普通模式，快去挑战吧                                  
    btn_buy,                    // 购买                                       
    tip_bless,                  // 你获得众神祝福	                                   
    tip_unlock,                 // %s解锁                                    
    tip_buy_success,            // 购买成功                                    
    tip_Enter,                  // 进入                                      
    tip_champion,               // 竞技场王者                                   
    tip_PvpTittle,              // PVP                                      
    tip_gold_error,             // 金币不足，无法购买                           
    tip_diamond_error,          // 钻石不足，无法购买                                   
    /// <summary>
    /// The \n here is a line break inside the displayed text, so the name rule shows on two lines.
    /// </summary>
    tip_player_name,            //玩家昵称最长6字符\n包含英文，数字，汉语
    tip_race_result,            //闯关结算
    tip_reward,                 //奖励
    btn_share,                  //分享
    tip_race_addition,          //闯关加成
    tip_equip,                  //装备
    tip_level,                  //等级
    tip_skill,                  //技能
    btn_return,                 //返回
    tip_history_best,           //历史最佳
    btn_next_level,             //下一关
    btn_stronger,               //羽化
    btn_try_again,              //再来一次
    tip_result_time_limit,      //完成时间需要少于%d秒
    tip_result_hp_limit,        //通关时剩余HP大于1000
    tip_score,                  //分数
    tip_target,                 // %d目标
    tip_spend_time,             //消耗时间
    tip_target_not_reach,       //未达到目标
    btn_drop_details,           //掉落明细
    tip_distance,               //距离
    tip_no_record,              //无记录
    tip_ladder_reward3,         //异色闯关奖励
    btn_confirm,                //确定
    tip_code_input,             //请输入兑换码
    tip_invt_code,              //你的专属邀请码
    tip_gift_code,              //礼包兑换码
    tip_null_core_error,        //没有呆毛可装备
    tip_get_reward1,            //获得金币%d
    tip_get_reward2,            //获得钻石%d
    /// <summary>
    /// Takes a string and then a number: a name and 2 give that name followed by ×2.
    /// </summary>
    tip_get_reward3,            //获得%s×%d
    tip_get_reward4,            //获得兔子%s
    tip_get_reward5,            //获得装备%s
    tip_ladder_level_reward,    //通关后获得胡萝卜:
    tip_need_stamina,           //体力不足
    tip_need_core_energy,       //呆毛充能不足
    tip_need_exchangeTicket,    //欧气兑换券不足
    tip_need_stone,             //庄园石不足
    tip_need_carrot,            //萝卜不足
    tip_need_gold,              //金币不足
    tip_need_diamond,           //钻石不足
    tip_need_key,               //无尽钥匙不足
    tip_not_king,               //还没有成为兔子王
    /// <summary>
    /// Shows the same text as tip_get_reward3 but is its own member with its own value, so one can
    /// change without the other.
    /// </summary>
    tip_get_race_item,          //获得%s×%d
    tip_get_race_item_buff,     //获得本局闯关%s
    btn_improve,                //提升
    tip_points,                 //可升级
    tip_skill_unlock,           //请先解锁该技能
    tip_skill_upgrade,          //主动技能提升：加成-触发概率-冷却，随等级提升
    btn_acheive,                //读取成功
    tip_none_restTime,          //没有发包剩余时间
    tip_buy_more_ship,          //购买更多船位
    tip_endless,                //无尽
    tip_rank_desc,              //每月1,时5,25时刷新
    tip_friend_list,            //好友榜
    tip_world_list,             //世界榜
    tip_king_list,              //异色兔子王
    score_buff_per,             //基础分加成:
    tip_classic_point_list,     //平时-总积分
    tip_classic_combo_list,     //平时-最高连击榜
    tip_classic_perfact_list,   //平时-完美累计榜
    tip_race_point_list,        //异色挑战-总积分
    tip_race_combo_list,        //异色挑战-最高连击榜
    tip_race_perfact_list,      //异色挑战-完美累计榜
    tip_race_point,             //总积分
    tip_combo_point,            //最高连击
    tip_perfact_point,          //完美累计
    tip_ladder_rank2,           //排名
    tip_CopyNameOk,             //复制成功
    tip_ApplyOk,                //申请成功
    tip_ApplySelfEro,           //不能添加自己为好友
    tip_ApplyInputEro,          //请输入好友的名字或ID
    friend_SureDelete,          //确定删除
    str_hoursLogin,             //小时前登录
    str_daysLogin,              //天前登录
    str_online,                 //在线
    tip_ApplyNoPlayerEro,       //未查询到该玩家
    tip_ApplyIsFriendEro,       //该玩家已是你的好友
    tip_NoMail,                 //没有收到任何消息
    btn_cancel,                 //取消
    target_race_8,              //距离目标8
    tip_beyond_friend,          //超越%s
    tip_world_rank,             //全球排名
    tip_friend_rank,            //好友排名
    btn_details,                //详情
    tip_checkpoint_count,       //无职业关卡数：%d
    tip_new_friend,             //新的好友申请
    tip_friend_gift,            //好友赠送
    tip_system_notice,          //系统通知
    btn_all_ignore,             //全部忽略
    btn_all_confirm,            //全部确认
    btn_all_get,                //全部领取
    tip_today_last_chance,      //今日剩余赠送%d次
    tip_gift_num,               //今日可赠送次数：%d/%d
    tip_system_mail_time,       //通知过期时间
    tip_today_last_num,         //今日剩余%d次
    tip_enter_id,               //输入ID
    tip_my_id,                  //我的ID
    btn_copy,                   //复制
    btn_paste,                  //粘贴
    btn_add,                    //增加
    btn_send_quest,             //发起请求
    tip_already_seek,           //等待对方赠送中
    tip_seek_vit,               //向我请求体力
    tip_split_miss,             //拆分核心丢失
    tip_core_get_today,         //今日已获取能量
    tip_buy_all,                // 一键兑换
    tip_core_energy_buy,        // 购买能量
    tip_core_energy_rule,       // 能量使用规则
    btn_lock,                   //锁定
    tip_get_level_star,         // 获得第二颗星星
    tip_level_treasure,         // 获得徽章
    tip_level_treasure_remaind,//请在【设置】-【物品】界面查看已获得的徽章
    tip_ask_friend_help,        // 请求好友助力
    tip_friend_help_limit,      // %d次助力全部完成
    tip_friend_already_help,    // 已助力
    tip_level_unlock_remaind,   // 通过关卡:%d解锁宝箱关卡
    tip_send_request,           // 等待对方赠送
    tip_already_get,            // 对方已经赠送
    tip_star_request,           // 等待对方赠送
    tip_sweep_tittle,           // 每次获取上限不超过15分钟 当前已积累%s分钟收益
    tip_sweep_time_reward,      // 获得%s分钟收益%s
    tip_ship_right1,            // 解锁时间小于24小时
    tip_ship_right2,            // 收益上限4小时
    tip_ship_right3,            // 船位上限%s
    tip_ship_right4,            // 奖励最低档位
    /// <summary>
    /// Repeats the text of tip_ship_right3 as a separate member; both keep their own values.
    /// </summary>
    tip_ship_right5,            // 船位上限%s
    tip_ship_right6,            // 收益上限%s小时
    tip_ship_right7,            // 拾取奖励速度增加
    tip_ship_name1,             // 委员会专用船
    tip_ship_name2,             // 最佳贡献小船
    tip_ship_name3,             // 珍藏版船只
    /// <summary>
    /// %.2f%% prints two decimals and a literal percent sign: 37.5 gives 37.50%.
    /// </summary>
    tip_level_complete_radio,   // 通关率:%.2f%%
    tip_endless_max_distance,   // 当前最远距离纪录:%dm
    tip_pvp_score,              // 兔子公会活动积分\n通过关卡,累计距离和击杀怪物活动积分
    tip_perfect_sum,            // 累计完美次数
    tip_combo_max,              // 最高连击
    tip_history_max,            // 历史最高
    tip_player_info,            //查看资料
    tip_add_to_friend,          //加为好友
    tip_role_id,                //编号ID:%d
    btn_char,                   //切换造型
    tip_get_reward_6,           // 获得%s
    tip_reward2,                // 奖励物品
    tip_repeat_avatar,          // 您已经拥有改造型:%s
    tip_ladder_detail,          // 闯关详情
    tip_rule_ladder_reward,     // 挑战级数达到%d,爽享丰厚奖励
    tip_mul_play,               // 每个分段挑战%d次,可获得不同大小的奖池
    tip_continue_win,           // 挑战过程没有任何失误的情况下,挑战成功可提升分段
    tip_upgrade_treasure,       // 竞技结算后,可获得不同品质的 [505807]高级宝箱[],分段越高概率越高
    tip_season_result,          // 赛季结算
    tip_season_final_remaind,   // 兔子公会杯成绩会在赛季结束3天后结算
    tip_rule_friend_rank,       // 挑战名次只记录好友间的排名,与通关关数无关
    tip_rule_world_rank,        // 挑战名次只记录花费时间的排名,与通关关数无关
    tip_ladder_metal_level,     // %s分段
    tip_curr_continue_win,      // 当前连胜数:%s
    tip_max_continue_win,       // 最大连胜数:%s
    tip_win_time,               // 完成时间:%d秒
    tip_total_time,             // 累计时间:%d秒
    /// <summary>
    /// %.1f prints one decimal: 8.5 gives 8.5折.
    /// </summary>
    tip_discount,               // %.1f折
    tip_rank,                   // 排名
    tip_origin,                   // 原创
    tip_item_origin,              // 道具出处
    btn_repair,                 // 分解修复
    tip_repair_core,            // 修复碎片%s
    btn_ignore,                 // 忽略
    tip_low_property1,          // 角色等级不足，请提升角色等级
    tip_low_property2,          // 装备等级不足，请提升装备等级
    btn_develop_rabbit,         // 提升兔子
    btn_develop_equip,          // 提升装备
    btn_develop_core,           // 提升异色角色
    tip_advise_score_addition,  // 推荐分数加成：%s
    tip_unlock_request,         // 解锁条件:%s
    tip_select_friend,          // 选好友
    tip_wait_more_level,        // 前往更多的关卡可获得传送门的进入条件
    tip_ready_go,               // 准备出发
    tip_no_ranking,             // 远方的兔子们未给发射消息\n独自前往挑战\n请在[259666]关卡设置界面[]，选择合适的船位
    tip_get_all_reward,         // 全部拆解
    /// <summary>
    /// The numbers in these four names are part of the identifiers and must stay as written.
    /// </summary>
    name_item_1001,             // 金币
    name_item_1002,             // 水晶
    name_item_1003,             // 体力
    name_item_1019,             //无尽钥匙
}
